/*
 * Applies each received message to the form by switching on its item name and writing its value
 * string to on-screen controls, to the ampState model, to the about box, calibration and priority
 * forms, or to NetworkInfo. Channel-addressed items read msg.channels as a string of hex digits
 * counted from 1, one digit per target channel; an empty string addresses every channel. For trim
 * and effect settings, a channel whose editor is currently displayed gets the raw device value on
 * that editor's control, and any other channel gets the value converted by the editor's helpers
 * and stored in ampState. Some items also raise received flags or update running loop-current
 * averages that are kept in fields between messages.
 */
using System;
using System.Windows.Forms;


namespace FenviVio
{
	public partial class MainForm : Form
	{
		private void ProcessRxMessage(RxMessage msg)
		{
			// Declared outside both VU branches because the "ovu" branch reads its value after its
			// loop ends, to find the two main meters.
			int i;
			// The VU items are tested before the switch. Unlike every other numeric item, they
			// read msg.values one character at a time.
			if (msg.item == "ivu")
			{
				for (i = 0; i < inputVuMeters.Length; i++)
				{
					// msg.values is a string, so msg.values[i] is a char, and Convert.ToInt32 of a
					// char gives its character code. Each input meter therefore takes the code of
					// one character, and the string needs at least as many characters as there are
					// meters.
					inputVuMeters[i].DeviceValue = Convert.ToInt32(msg.values[i]);
				}
			}
			else if (msg.item == "ovu")
			{
				// Characters 0 to outputVuMeters.Length - 1 go to the output meters, one character
				// each, in the same way as the input meters.
				for (i = 0; i < outputVuMeters.Length; i++)
				{
					outputVuMeters[i].DeviceValue = Convert.ToInt32(msg.values[i]);
				}
				// After the loop, i equals outputVuMeters.Length. With 4 output meters, mainVuA
				// reads character 4, i++ moves to 5, and mainVuB reads character 5. The string
				// therefore needs Length + 2 characters.
				mainVuA.DeviceValue = Convert.ToInt32(msg.values[i++]);
				mainVuB.DeviceValue = Convert.ToInt32(msg.values[i]);
			}
			else
			{
				switch (msg.item)
				{
					case "model":
						{
							// The raw value string is stored without parsing.
							AmpModelResponse = msg.values;
							break;
						}
					case "verboot":
						{
							// m and pt start at zero so the formatted text is defined before
							// GetVersion fills them.
							byte m, pt;
							m = 0; pt = 0;
							GetVersion(msg.values.ToCharArray(), ref m, ref pt);
							// "{1:00}" pads the second number to two digits. For example, m = 1
							// and pt = 5 give "1.05", and m = 2 and pt = 10 give "2.10".
							AboutBoxDialog.BootloaderVersion = string.Format("{0}.{1:00}", m, pt);
							break;
						}
					case "vercpu":
						{
							byte m, pt;
							m = 0; pt = 0;
							GetVersion(msg.values.ToCharArray(), ref m, ref pt);
							// Same parsing and formatting as the bootloader version, stored as the
							// main CPU version.
							AboutBoxDialog.MainCPUVersion = string.Format("{0}.{1:00}", m, pt);
							break;
						}
					case "verdsp1":
						{
							byte m, pt;
							m = 0; pt = 0;
							GetVersion(msg.values.ToCharArray(), ref m, ref pt);
							// Same parsing and formatting, stored as the first DSP version.
							AboutBoxDialog.DSP1Version = string.Format("{0}.{1:00}", m, pt);
							break;
						}
					case "verdsp2":
						{
							byte m, pt;
							m = 0; pt = 0;
							GetVersion(msg.values.ToCharArray(), ref m, ref pt);
							// Same parsing and formatting, stored as the second DSP version.
							AboutBoxDialog.DSP2Version = string.Format("{0}.{1:00}", m, pt);
							break;
						}
					case "vernet":
						{
							byte m, pt;
							char newType;
							// newType starts as '-' and is passed by ref, so it stays '-' unless
							// GetNetworkVersion assigns it.
							newType = '-';
							m = 0; pt = 0;
							GetNetworkVersion(msg.values.ToCharArray(), ref m, ref pt, ref newType);
							// new string(newType, 1) turns the single type character into a
							// one-character string for the about box.
							AboutBoxDialog.NetworkType = new string(newType, 1);
							AboutBoxDialog.NetworkFirmwareVersion = string.Format("{0}.{1:00}", m, pt);
							break;
						}
					case "staamp":
						{
							// The whole status word is stored before ampStatus() is called, so
							// ampStatus() sees the new value. "amp1" and "amp2" follow the same
							// order for the per-loop words.
							ampLoopStatus = Convert.ToUInt32(msg.values);
							ampStatus();
							break;
						}
					case "statempamp1":
						{
							// The temperature readings are only stored here and no control is
							// updated.
							amp1Temperature = Convert.ToInt32(msg.values);
							break;
						}
					case "statempamp2":
						{
							amp2Temperature = Convert.ToInt32(msg.values);
							break;
						}
					case "statempcodec":
						{
							ampTemperature = Convert.ToInt32(msg.values);
							break;
						}
					case "amp1":
						{
							ampLoopAStatus = Convert.ToUInt32(msg.values);
							ampStatus();
							break;
						}
					case "amp2":
						{
							ampLoopBStatus = Convert.ToUInt32(msg.values);
							ampStatus();
							break;
						}
					case "looptest":
						{
							// Only the first channel character is read. A value of 1 selects loop
							// A, and any other value, including 2, selects loop B.
							if (HexToInt(msg.channels[0]) == 1)
							{
								ampLoopATestResult = Convert.ToInt32(msg.values);
								// For loop A the received flag is raised only on the Basic model,
								// and only when the result is below LOOP_TEST_IN_PROGRESS. On
								// other models ampLoopATestResult is still stored.
								if (appState.AmpModel == AppState.eAmpModel.Basic && ampLoopATestResult < LOOP_TEST_IN_PROGRESS) LoopTestResultReceived = true;
							}
							else
							{
								ampLoopBTestResult = Convert.ToInt32(msg.values);
								// For loop B the flag is raised whenever the result is below
								// LOOP_TEST_IN_PROGRESS, on every model.
								if (ampLoopBTestResult < LOOP_TEST_IN_PROGRESS) LoopTestResultReceived = true;
							}
							break;
						}
					case "islooptest":
						{
							// Handled exactly like "looptest": same loop selection, stored fields
							// and flag conditions.
							if (HexToInt(msg.channels[0]) == 1)
							{
								ampLoopATestResult = Convert.ToInt32(msg.values);
								if (appState.AmpModel == AppState.eAmpModel.Basic && ampLoopATestResult < LOOP_TEST_IN_PROGRESS) LoopTestResultReceived = true;
							}
							else
							{
								ampLoopBTestResult = Convert.ToInt32(msg.values);
								if (ampLoopBTestResult < LOOP_TEST_IN_PROGRESS) LoopTestResultReceived = true;
							}
							break;
						}
					case "loopimp":
						{
							if (HexToInt(msg.channels[0]) == 1)
							{
								// The device sends the impedance in tenths, so "123" becomes 12.3.
								// The matching received flag is raised on every message, whatever
								// the value.
								ampLoopAImpedance = Convert.ToInt32(msg.values) / 10.0;
								LoopAImpedanceReceived = true;
							}
							else
							{
								ampLoopBImpedance = Convert.ToInt32(msg.values) / 10.0;
								LoopBImpedanceReceived = true;
							}
							break;
						}
					case "itype":
						{
							// Each character of msg.channels names one input. All of the listed
							// inputs receive the same type value.
							for (int j = 0; j < msg.channels.Length; j++)
							{
								int ch, devValue;
								int oldTrimType;
								// Converts the channel number, counted from 1, to a zero-based
								// index into the per-input arrays. The digit '3' gives 2.
								ch = HexToInt(msg.channels[j]) - 1;
								devValue = Convert.ToInt32(msg.values);
								// oldTrimType keeps the trim type from before this message. The code below
								// compares it with the new type to see whether the channel
								// switched between mic type 0 and a non-zero type.
								oldTrimType = ampState.inputTrimTypes[ch];
								// The new type is stored before the editor is reloaded below, so
								// LoadControlValues reads the updated inputTrimTypes array.
								ampState.inputTrimTypes[ch] = devValue;

								// Only DL210 and DL210_20 digital inputs show the type on
								// inputTypeButtons. Other digital inputs have their type stored,
								// but no control changes.
								if (inputChannelType[ch] == eInputChannelTypes.Digital)
								{
									if (appState.AmpModel == AppState.eAmpModel.DL210 || appState.AmpModel == AppState.eAmpModel.DL210_20)
									{
										// The button is binary: type 0 shows 0, and any non-zero
										// type shows 1.
										if (devValue == 0)
										{
											inputTypeButtons[ch].DeviceValue = 0;
										}
										else
										{
											inputTypeButtons[ch].DeviceValue = 1;
										}
									}
								}
								else if (inputChannelType[ch] == eInputChannelTypes.Mic)
								{
									// For mic inputs, type 0 sets the type button to 0, and any
									// other type sets it to 1.
									if (devValue == 0)
									{
										inputTypeButtons[ch].DeviceValue = 0;
										// The displayed trim editor is reloaded only when the
										// channel moves from a non-zero type back to type 0. A
										// repeated type 0 leaves the editor alone.
										if (inputTrimEditor.Displayed(ch) && oldTrimType != 0)
										{
											inputTrimEditor.LoadControlValues(inputTrimButtons[ch], ampState.inputTrimValues, ampState.inputTrimTypes);
										}
									}
									else
									{
										inputTypeButtons[ch].DeviceValue = 1;
										if (inputTrimEditor.Displayed(ch))
										{
											// Moving from type 0 to a non-zero type needs a full
											// reload of the editor. A change between two non-zero
											// types only moves the mic type button.
											if (oldTrimType == 0)
											{
												inputTrimEditor.LoadControlValues(inputTrimButtons[ch], ampState.inputTrimValues, ampState.inputTrimTypes);
											}
											else
											{
												// The editor's mic type button is zero-based over
												// the non-zero types. devValue 3 sets it to 2.
												inputTrimEditor.trimMicInputTypeButton.DeviceValue = devValue - 1;
											}
										}
									}
								}
								else if (inputChannelType[ch] == eInputChannelTypes.Line)
								{
									// Line and 70/100 V inputs have no inputTypeButtons update.
									// Their type reaches a control only through the open trim
									// editor.
									if (inputTrimEditor.Displayed(ch))
									{
										inputTrimEditor.trimLineInputTypeButton.DeviceValue = devValue;
									}
								}
								else if (inputChannelType[ch] == eInputChannelTypes.V70_100)
								{
									if (inputTrimEditor.Displayed(ch))
									{
										inputTrimEditor.trimSpeakerInputTypeButton.DeviceValue = devValue;
									}
								}
							}
							break;
						}
					case "iphantom":
						{
							// An empty channel string means the message applies to all channels.
							if (msg.channels == "")
							{ // all channels at once
								// Every phantom power button gets the same value.
								for (int i2 = 0; i2 < input48vButtons.Length; i2++)
								{
									input48vButtons[i2].DeviceValue = Convert.ToInt32(msg.values);
								}
							}
							else
							{
								for (int j = 0; j < msg.channels.Length; j++)
								{
									// Channels "13" set buttons 0 and 2, and leave the others
									// unchanged.
									input48vButtons[(HexToInt(msg.channels[j]) - 1)].DeviceValue = Convert.ToInt32(msg.values);
								}
							}
							break;
						}
					case "igain":
						{
							// Unlike most items, an empty channel string addresses no input here,
							// because the loop runs over zero characters.
							for (int j = 0; j < msg.channels.Length; j++)
							{
								// When the trim editor shows this input, the raw value goes to its
								// gain knob. Otherwise the value is converted into ampState below.
								if (inputTrimEditor.Displayed(HexToInt(msg.channels[j]) - 1))
								{ // need to update
									inputTrimEditor.trimGainKnob.DeviceValue = Convert.ToInt32(msg.values);
								}
								else
								{
									// process mic input trim value
									if (ampState.inputTrimTypes[HexToInt(msg.channels[j]) - 1] == 0)
									{
										// Type 0 is converted with the mic gain scale on every
										// model.
										ampState.inputTrimValues[HexToInt(msg.channels[j]) - 1] = inputTrimEditor.MicTrimGainFromDeviceValue((Convert.ToInt32(msg.values)));
									}
									else if ((appState.AmpModel == AppState.eAmpModel.DL210 || appState.AmpModel == AppState.eAmpModel.DL210_20) && ampState.inputTrimTypes[HexToInt(msg.channels[j]) - 1] == 1 ||
										(appState.AmpModel == AppState.eAmpModel.DL207 || appState.AmpModel == AppState.eAmpModel.Basic) && ampState.inputTrimTypes[HexToInt(msg.channels[j]) - 1] == 2)
									{
										// Which type number uses the pro scale depends on the
										// model: type 1 on DL210 and DL210_20, and type 2 on DL207
										// and Basic. Because && binds tighter than ||, each model
										// test pairs only with its own type test.
										ampState.inputTrimValues[HexToInt(msg.channels[j]) - 1] = inputTrimEditor.ProTrimGainFromDeviceValue((Convert.ToInt32(msg.values)));
									}
									else if ((appState.AmpModel == AppState.eAmpModel.DL210 || appState.AmpModel == AppState.eAmpModel.DL210_20) && ampState.inputTrimTypes[HexToInt(msg.channels[j]) - 1] == 3 ||
										(appState.AmpModel == AppState.eAmpModel.DL207 || appState.AmpModel == AppState.eAmpModel.Basic) && ampState.inputTrimTypes[HexToInt(msg.channels[j]) - 1] == 1)
									{
										// The consumer scale swaps the other way: type 3 on DL210
										// and DL210_20, and type 1 on DL207 and Basic. Any other
										// model and type combination leaves inputTrimValues
										// unchanged.
										ampState.inputTrimValues[HexToInt(msg.channels[j]) - 1] = inputTrimEditor.ConsumerTrimGainFromDeviceValue((Convert.ToInt32(msg.values)));
									}
								}
							}
							break;
						}
					case "ivol":
						{
							if (msg.channels == "")
							{ // all channels at once
								// Every input fader gets the same raw value.
								for (int i2 = 0; i2 < inputFaders.Length; i2++)
								{
									inputFaders[i2].DeviceValue = Convert.ToInt32(msg.values);
								}
							}
							else
							{
								for (int j = 0; j < msg.channels.Length; j++)
								{
									// A listed channel sets only its own fader. Channels "2" and
									// "5" set faders 1 and 4.
									inputFaders[(HexToInt(msg.channels[j]) - 1)].DeviceValue = Convert.ToInt32(msg.values);
								}
							}
							break;
						}
					case "imute":
						{
							if (msg.channels == "")
							{ // all channels at once
								// Every input mute button gets the same value. The list branch
								// below sets one button per channel digit, the same way as the
								// faders.
								for (int i2 = 0; i2 < inputMuteButtons.Length; i2++)
								{
									inputMuteButtons[i2].DeviceValue = Convert.ToInt32(msg.values);
								}
							}
							else
							{
								for (int j = 0; j < msg.channels.Length; j++)
								{
									inputMuteButtons[(HexToInt(msg.channels[j]) - 1)].DeviceValue = Convert.ToInt32(msg.values);
								}
							}
							break;
						}
					case "ieqfb":
						{
							// This is the pattern shared by the effect items that follow. For each
							// addressed channel, the knob of the open input effects editor takes
							// the raw value if that channel is displayed. Otherwise the value is
							// converted by the editor helper and written into that channel's
							// inputFxControls entry.
							if (msg.channels == "")
							{ // all channels at once
								// The all-channels form covers the length of
								// ampState.inputFxControls, not the length of a control array.
								for (int i2 = 0; i2 < ampState.inputFxControls.Length; i2++)
								{
									// The knob is written for every index that Displayed reports
									// as true. Indexes that are not displayed are stored in
									// ampState instead.
									if (inputFxEditor.Displayed(i2))
									{ // need to update
										inputFxEditor.eqFreqBaseKnob.DeviceValue = Convert.ToInt32(msg.values);
									}
									else
									{
										// Stored values are kept in converted units, not raw
										// device values, so EqFreqFromDeviceValue is applied here
										// but not on the knob path.
										ampState.inputFxControls[i2].eqFreqBase = inputFxEditor.EqFreqFromDeviceValue(Convert.ToInt32(msg.values));
									}
								}
							}
							else
							{
								for (int j = 0; j < msg.channels.Length; j++)
								{
									// The listed-channel form applies the same displayed-or-stored
									// choice to each channel digit.
									if (inputFxEditor.Displayed(HexToInt(msg.channels[j]) - 1))
									{ // need to update
										inputFxEditor.eqFreqBaseKnob.DeviceValue = Convert.ToInt32(msg.values);
									}
									else
									{
										ampState.inputFxControls[(HexToInt(msg.channels[j]) - 1)].eqFreqBase = inputFxEditor.EqFreqFromDeviceValue(Convert.ToInt32(msg.values));
									}
								}
							}
							break;
						}
					case "ieqf1":
						{
							// Same pattern as "ieqfb", for the mid EQ frequency, using the same
							// frequency conversion and field eqFreqMid1.
							if (msg.channels == "")
							{ // all channels at once
								for (int i2 = 0; i2 < ampState.inputFxControls.Length; i2++)
								{
									if (inputFxEditor.Displayed(i2))
									{ // need to update
										inputFxEditor.eqFreqMidKnob.DeviceValue = Convert.ToInt32(msg.values);
									}
									else
									{
										ampState.inputFxControls[i2].eqFreqMid1 = inputFxEditor.EqFreqFromDeviceValue(Convert.ToInt32(msg.values));
									}
								}
							}
							else
							{
								for (int j = 0; j < msg.channels.Length; j++)
								{
									if (inputFxEditor.Displayed(HexToInt(msg.channels[j]) - 1))
									{ // need to update
										inputFxEditor.eqFreqMidKnob.DeviceValue = Convert.ToInt32(msg.values);
									}
									else
									{
										ampState.inputFxControls[(HexToInt(msg.channels[j]) - 1)].eqFreqMid1 = inputFxEditor.EqFreqFromDeviceValue(Convert.ToInt32(msg.values));
									}
								}
							}
							break;
						}
					case "ieqft":
						{
							// Same pattern, for the treble EQ frequency, stored in eqFreqTreble.
							if (msg.channels == "")
							{ // all channels at once
								for (int i2 = 0; i2 < ampState.inputFxControls.Length; i2++)
								{
									if (inputFxEditor.Displayed(i2))
									{ // need to update
										inputFxEditor.eqFreqTrebleKnob.DeviceValue = Convert.ToInt32(msg.values);
									}
									else
									{
										ampState.inputFxControls[i2].eqFreqTreble = inputFxEditor.EqFreqFromDeviceValue(Convert.ToInt32(msg.values));
									}
								}
							}
							else
							{
								for (int j = 0; j < msg.channels.Length; j++)
								{
									if (inputFxEditor.Displayed(HexToInt(msg.channels[j]) - 1))
									{ // need to update
										inputFxEditor.eqFreqTrebleKnob.DeviceValue = Convert.ToInt32(msg.values);
									}
									else
									{
										ampState.inputFxControls[(HexToInt(msg.channels[j]) - 1)].eqFreqTreble = inputFxEditor.EqFreqFromDeviceValue(Convert.ToInt32(msg.values));
									}
								}
							}
							break;
						}
					case "ieqb":
						{
							// Same pattern, for the bass EQ gain, which is converted with
							// EqGainFromDeviceValue instead of the frequency helper.
							if (msg.channels == "")
							{ // all channels at once
								for (int i2 = 0; i2 < ampState.inputFxControls.Length; i2++)
								{
									if (inputFxEditor.Displayed(i2))
									{ // need to update
										inputFxEditor.eqGainBaseKnob.DeviceValue = Convert.ToInt32(msg.values);
									}
									else
									{
										ampState.inputFxControls[i2].eqGainBase = inputFxEditor.EqGainFromDeviceValue(Convert.ToInt32(msg.values));
									}
								}
							}
							else
							{
								for (int j = 0; j < msg.channels.Length; j++)
								{
									if (inputFxEditor.Displayed(HexToInt(msg.channels[j]) - 1))
									{ // need to update
										inputFxEditor.eqGainBaseKnob.DeviceValue = Convert.ToInt32(msg.values);
									}
									else
									{
										ampState.inputFxControls[(HexToInt(msg.channels[j]) - 1)].eqGainBase = inputFxEditor.EqGainFromDeviceValue(Convert.ToInt32(msg.values));
									}
								}
							}
							break;
						}
					case "ieq1":
						{
							// Same pattern, for the mid EQ gain, stored in eqGainMid1.
							if (msg.channels == "")
							{ // all channels at once
								for (int i2 = 0; i2 < ampState.inputFxControls.Length; i2++)
								{
									if (inputFxEditor.Displayed(i2))
									{ // need to update
										inputFxEditor.eqGainMidKnob.DeviceValue = Convert.ToInt32(msg.values);
									}
									else
									{
										ampState.inputFxControls[i2].eqGainMid1 = inputFxEditor.EqGainFromDeviceValue(Convert.ToInt32(msg.values));
									}
								}
							}
							else
							{
								for (int j = 0; j < msg.channels.Length; j++)
								{
									if (inputFxEditor.Displayed(HexToInt(msg.channels[j]) - 1))
									{ // need to update
										inputFxEditor.eqGainMidKnob.DeviceValue = Convert.ToInt32(msg.values);
									}
									else
									{
										ampState.inputFxControls[(HexToInt(msg.channels[j]) - 1)].eqGainMid1 = inputFxEditor.EqGainFromDeviceValue(Convert.ToInt32(msg.values));
									}
								}
							}
							break;
						}
					case "ieqt":
						{
							// Same pattern, for the treble EQ gain, stored in eqGainTreble.
							if (msg.channels == "")
							{ // all channels at once
								for (int i2 = 0; i2 < ampState.inputFxControls.Length; i2++)
								{
									if (inputFxEditor.Displayed(i2))
									{ // need to update
										inputFxEditor.eqGainTrebleKnob.DeviceValue = Convert.ToInt32(msg.values);
									}
									else
									{
										ampState.inputFxControls[i2].eqGainTreble = inputFxEditor.EqGainFromDeviceValue(Convert.ToInt32(msg.values));
									}
								}
							}
							else
							{
								for (int j = 0; j < msg.channels.Length; j++)
								{
									if (inputFxEditor.Displayed(HexToInt(msg.channels[j]) - 1))
									{ // need to update
										inputFxEditor.eqGainTrebleKnob.DeviceValue = Convert.ToInt32(msg.values);
									}
									else
									{
										ampState.inputFxControls[(HexToInt(msg.channels[j]) - 1)].eqGainTreble = inputFxEditor.EqGainFromDeviceValue(Convert.ToInt32(msg.values));
									}
								}
							}
							break;
						}
					case "icpthr1":
						{
							// Same pattern, for the compressor threshold.
							if (msg.channels == "")
							{ // all channels at once
								for (int i2 = 0; i2 < ampState.inputFxControls.Length; i2++)
								{
									if (inputFxEditor.Displayed(i2))
									{ // need to update
										inputFxEditor.compThresholdKnob.DeviceValue = Convert.ToInt32(msg.values);
									}
									else
									{
										// The threshold is converted with the form's own
										// DeviceValueToDb, not with an editor helper as the other
										// effect values are.
										ampState.inputFxControls[i2].compThreshold = DeviceValueToDb(Convert.ToInt32(msg.values));
									}
								}
							}
							else
							{
								for (int j = 0; j < msg.channels.Length; j++)
								{
									if (inputFxEditor.Displayed(HexToInt(msg.channels[j]) - 1))
									{ // need to update
										inputFxEditor.compThresholdKnob.DeviceValue = Convert.ToInt32(msg.values);
									}
									else
									{
										ampState.inputFxControls[(HexToInt(msg.channels[j]) - 1)].compThreshold = DeviceValueToDb(Convert.ToInt32(msg.values));
									}
								}
							}
							break;
						}
					case "icprat1":
						{
							if (msg.channels == "")
							{ // all channels at once
								for (int i2 = 0; i2 < ampState.inputFxControls.Length; i2++)
								{
									if (inputFxEditor.Displayed(i2))
									{ // need to update
										inputFxEditor.compRatioKnob.DeviceValue = Convert.ToInt32(msg.values);
									}
									else
									{
										// The compressor ratio uses its own editor conversion
										// before it is stored.
										ampState.inputFxControls[i2].compRatio = inputFxEditor.CompRatioFromDeviceValue(Convert.ToInt32(msg.values));
									}
								}
							}
							else
							{
								for (int j = 0; j < msg.channels.Length; j++)
								{
									if (inputFxEditor.Displayed(HexToInt(msg.channels[j]) - 1))
									{ // need to update
										inputFxEditor.compRatioKnob.DeviceValue = Convert.ToInt32(msg.values);
									}
									else
									{
										ampState.inputFxControls[(HexToInt(msg.channels[j]) - 1)].compRatio = inputFxEditor.CompRatioFromDeviceValue(Convert.ToInt32(msg.values));
									}
								}
							}
							break;
						}
					case "icpatt1":
						{
							if (msg.channels == "")
							{ // all channels at once
								for (int i2 = 0; i2 < ampState.inputFxControls.Length; i2++)
								{
									if (inputFxEditor.Displayed(i2))
									{ // need to update
										inputFxEditor.compAttackKnob.DeviceValue = Convert.ToInt32(msg.values);
									}
									else
									{
										// The compressor attack uses its own editor conversion
										// before it is stored.
										ampState.inputFxControls[i2].compAttack = inputFxEditor.CompAttackFromDeviceValue(Convert.ToInt32(msg.values));
									}
								}
							}
							else
							{
								for (int j = 0; j < msg.channels.Length; j++)
								{
									if (inputFxEditor.Displayed(HexToInt(msg.channels[j]) - 1))
									{ // need to update
										inputFxEditor.compAttackKnob.DeviceValue = Convert.ToInt32(msg.values);
									}
									else
									{
										ampState.inputFxControls[(HexToInt(msg.channels[j]) - 1)].compAttack = inputFxEditor.CompAttackFromDeviceValue(Convert.ToInt32(msg.values));
									}
								}
							}
							break;
						}
					case "icprel1":
						{
							if (msg.channels == "")
							{ // all channels at once
								for (int i2 = 0; i2 < ampState.inputFxControls.Length; i2++)
								{
									if (inputFxEditor.Displayed(i2))
									{ // need to update
										inputFxEditor.compReleaseKnob.DeviceValue = Convert.ToInt32(msg.values);
									}
									else
									{
										// The compressor release uses its own editor conversion
										// before it is stored.
										ampState.inputFxControls[i2].compRelease = inputFxEditor.CompReleaseFromDeviceValue(Convert.ToInt32(msg.values));
									}
								}
							}
							else
							{
								for (int j = 0; j < msg.channels.Length; j++)
								{
									if (inputFxEditor.Displayed(HexToInt(msg.channels[j]) - 1))
									{ // need to update
										inputFxEditor.compReleaseKnob.DeviceValue = Convert.ToInt32(msg.values);
									}
									else
									{
										ampState.inputFxControls[(HexToInt(msg.channels[j]) - 1)].compRelease = inputFxEditor.CompReleaseFromDeviceValue(Convert.ToInt32(msg.values));
									}
								}
							}
							break;
						}
					case "icpmak1":
						{
							if (msg.channels == "")
							{ // all channels at once
								for (int i2 = 0; i2 < ampState.inputFxControls.Length; i2++)
								{
									if (inputFxEditor.Displayed(i2))
									{ // need to update
										inputFxEditor.compMakeupKnob.DeviceValue = Convert.ToInt32(msg.values);
									}
									else
									{
										// The compressor makeup gain uses its own editor
										// conversion before it is stored.
										ampState.inputFxControls[i2].compMakeup = inputFxEditor.CompMakeupFromDeviceValue(Convert.ToInt32(msg.values));
									}
								}
							}
							else
							{
								for (int j = 0; j < msg.channels.Length; j++)
								{
									if (inputFxEditor.Displayed(HexToInt(msg.channels[j]) - 1))
									{ // need to update
										inputFxEditor.compMakeupKnob.DeviceValue = Convert.ToInt32(msg.values);
									}
									else
									{
										ampState.inputFxControls[(HexToInt(msg.channels[j]) - 1)].compMakeup = inputFxEditor.CompMakeupFromDeviceValue(Convert.ToInt32(msg.values));
									}
								}
							}
							break;
						}
					case "ihpf":
						{
							if (msg.channels == "")
							{ // all channels at once
								for (int i2 = 0; i2 < ampState.inputFxControls.Length; i2++)
								{
									if (inputFxEditor.Displayed(i2))
									{ // need to update
										inputFxEditor.inputFilterButton.DeviceValue = Convert.ToInt32(msg.values);
									}
									else
									{
										// The high-pass filter setting is stored as the raw
										// integer with no conversion. The same holds in the
										// listed-channel branch.
										ampState.inputFxControls[i2].inHpFilter = Convert.ToInt32(msg.values);
									}
								}
							}
							else
							{
								for (int j = 0; j < msg.channels.Length; j++)
								{
									if (inputFxEditor.Displayed(HexToInt(msg.channels[j]) - 1))
									{ // need to update
										inputFxEditor.inputFilterButton.DeviceValue = Convert.ToInt32(msg.values);
									}
									else
									{
										ampState.inputFxControls[(HexToInt(msg.channels[j]) - 1)].inHpFilter = Convert.ToInt32(msg.values);
									}
								}
							}
							break;
						}
					case "iname":
						{
							if (msg.channels == "")
							{ // all channels at once
								// The value string is used as the name as it stands. Commas or
								// other characters are not split out.
								for (int i2 = 0; i2 < inputUserNames.Length; i2++)
								{
									inputUserNames[i2].Name = msg.values;
								}
							}
							else
							{
								for (int j = 0; j < msg.channels.Length; j++)
								{
									inputUserNames[(HexToInt(msg.channels[j]) - 1)].Name = msg.values;
								}
							}
							break;
						}
					case "oivol1":
					case "oivol2":
					case "oivol3":
					case "oivol4":
					case "oivol5":
					case "oivol6":
					case "oivol7":
						{
							
							// The sixth character of the item name is a hex digit naming the
							// input, counted from 1. "oivol3" gives row 2 of inputKnobs.
							int input = HexToInt(msg.item[5]) - 1;
							if (msg.channels == "")
							{ // all channels at once
								// An empty channel string sets every column of this input's row,
								// which covers all of its outputs.
								for (int i2 = 0; i2 < inputKnobs.GetLength(1); i2++)
								{
									inputKnobs[input, i2].DeviceValue = Convert.ToInt32(msg.values);
								}
							}
							else
							{
								// "oivol3" with channels "24" sets inputKnobs[2, 1] and
								// inputKnobs[2, 3].
								for (int j = 0; j < msg.channels.Length; j++)
								{
									// The row is the input and the column is the output,
									// taken from each hex digit in the channel string.
									inputKnobs[input, (HexToInt(msg.channels[j]) - 1)].DeviceValue = Convert.ToInt32(msg.values);
								}
							}
							break;
						}
					case "ovol":
						{
							if (msg.channels == "")
							{ // all channels at once
								// Every output fader gets the same raw value.
								for (int i2 = 0; i2 < outputFaders.Length; i2++)
								{
									outputFaders[i2].DeviceValue = Convert.ToInt32(msg.values);
								}
							}
							else
							{
								for (int j = 0; j < msg.channels.Length; j++)
								{
									outputFaders[(HexToInt(msg.channels[j]) - 1)].DeviceValue = Convert.ToInt32(msg.values);
								}
							}
							break;
						}
					case "omute":
						{
							if (msg.channels == "")
							{ // all channels at once
								// Every output mute button gets the same value. Listed channels
								// set one button each.
								for (int i2 = 0; i2 < outputMuteButtons.Length; i2++)
								{
									outputMuteButtons[i2].DeviceValue = Convert.ToInt32(msg.values);
								}
							}
							else
							{
								for (int j = 0; j < msg.channels.Length; j++)
								{
									outputMuteButtons[(HexToInt(msg.channels[j]) - 1)].DeviceValue = Convert.ToInt32(msg.values);
								}
							}
							break;
						}
					case "oeqfb":
						{
							// Same displayed-or-stored pattern as the input effects, but it uses
							// outputFxEditor and ampState.outputFxControls.
							if (msg.channels == "")
							{ // all channels at once
								for (int i2 = 0; i2 < ampState.outputFxControls.Length; i2++)
								{
									if (outputFxEditor.Displayed(i2))
									{ // need to update
										outputFxEditor.eqFreqBaseKnob.DeviceValue = Convert.ToInt32(msg.values);
									}
									else
									{
										ampState.outputFxControls[i2].eqFreqBase = outputFxEditor.EqFreqFromDeviceValue(Convert.ToInt32(msg.values));
									}
								}
							}
							else
							{
								for (int j = 0; j < msg.channels.Length; j++)
								{
									if (outputFxEditor.Displayed(HexToInt(msg.channels[j]) - 1))
									{ // need to update
										outputFxEditor.eqFreqBaseKnob.DeviceValue = Convert.ToInt32(msg.values);
									}
									else
									{
										ampState.outputFxControls[(HexToInt(msg.channels[j]) - 1)].eqFreqBase = outputFxEditor.EqFreqFromDeviceValue(Convert.ToInt32(msg.values));
									}
								}
							}
							break;
						}
					case "oeqf1":
						{
							// Mid frequency for outputs, stored in eqFreqMid1 after the frequency
							// conversion.
							if (msg.channels == "")
							{ // all channels at once
								for (int i2 = 0; i2 < ampState.outputFxControls.Length; i2++)
								{
									if (outputFxEditor.Displayed(i2))
									{ // need to update
										outputFxEditor.eqFreqMidKnob.DeviceValue = Convert.ToInt32(msg.values);
									}
									else
									{
										ampState.outputFxControls[i2].eqFreqMid1 = outputFxEditor.EqFreqFromDeviceValue(Convert.ToInt32(msg.values));
									}
								}
							}
							else
							{
								for (int j = 0; j < msg.channels.Length; j++)
								{
									if (outputFxEditor.Displayed(HexToInt(msg.channels[j]) - 1))
									{ // need to update
										outputFxEditor.eqFreqMidKnob.DeviceValue = Convert.ToInt32(msg.values);
									}
									else
									{
										ampState.outputFxControls[(HexToInt(msg.channels[j]) - 1)].eqFreqMid1 = outputFxEditor.EqFreqFromDeviceValue(Convert.ToInt32(msg.values));
									}
								}
							}
							break;
						}
					case "oeqft":
						{
							// Treble frequency for outputs, stored in eqFreqTreble.
							if (msg.channels == "")
							{ // all channels at once
								for (int i2 = 0; i2 < ampState.outputFxControls.Length; i2++)
								{
									if (outputFxEditor.Displayed(i2))
									{ // need to update
										outputFxEditor.eqFreqTrebleKnob.DeviceValue = Convert.ToInt32(msg.values);
									}
									else
									{
										ampState.outputFxControls[i2].eqFreqTreble = outputFxEditor.EqFreqFromDeviceValue(Convert.ToInt32(msg.values));
									}
								}
							}
							else
							{
								for (int j = 0; j < msg.channels.Length; j++)
								{
									if (outputFxEditor.Displayed(HexToInt(msg.channels[j]) - 1))
									{ // need to update
										outputFxEditor.eqFreqTrebleKnob.DeviceValue = Convert.ToInt32(msg.values);
									}
									else
									{
										ampState.outputFxControls[(HexToInt(msg.channels[j]) - 1)].eqFreqTreble = outputFxEditor.EqFreqFromDeviceValue(Convert.ToInt32(msg.values));
									}
								}
							}
							break;
						}
					case "oeqb":
						{
							// Bass gain for outputs, converted with EqGainFromDeviceValue.
							if (msg.channels == "")
							{ // all channels at once
								for (int i2 = 0; i2 < ampState.outputFxControls.Length; i2++)
								{
									if (outputFxEditor.Displayed(i2))
									{ // need to update
										outputFxEditor.eqGainBaseKnob.DeviceValue = Convert.ToInt32(msg.values);
									}
									else
									{
										ampState.outputFxControls[i2].eqGainBase = outputFxEditor.EqGainFromDeviceValue(Convert.ToInt32(msg.values));
									}
								}
							}
							else
							{
								for (int j = 0; j < msg.channels.Length; j++)
								{
									if (outputFxEditor.Displayed(HexToInt(msg.channels[j]) - 1))
									{ // need to update
										outputFxEditor.eqGainBaseKnob.DeviceValue = Convert.ToInt32(msg.values);
									}
									else
									{
										ampState.outputFxControls[(HexToInt(msg.channels[j]) - 1)].eqGainBase = outputFxEditor.EqGainFromDeviceValue(Convert.ToInt32(msg.values));
									}
								}
							}
							break;
						}
					case "oeq1":
						{
							// Mid gain for outputs, stored in eqGainMid1.
							if (msg.channels == "")
							{ // all channels at once
								for (int i2 = 0; i2 < ampState.outputFxControls.Length; i2++)
								{
									if (outputFxEditor.Displayed(i2))
									{ // need to update
										outputFxEditor.eqGainMidKnob.DeviceValue = Convert.ToInt32(msg.values);
									}
									else
									{
										ampState.outputFxControls[i2].eqGainMid1 = outputFxEditor.EqGainFromDeviceValue(Convert.ToInt32(msg.values));
									}
								}
							}
							else
							{
								for (int j = 0; j < msg.channels.Length; j++)
								{
									if (outputFxEditor.Displayed(HexToInt(msg.channels[j]) - 1))
									{ // need to update
										outputFxEditor.eqGainMidKnob.DeviceValue = Convert.ToInt32(msg.values);
									}
									else
									{
										ampState.outputFxControls[(HexToInt(msg.channels[j]) - 1)].eqGainMid1 = outputFxEditor.EqGainFromDeviceValue(Convert.ToInt32(msg.values));
									}
								}
							}
							break;
						}
					case "oeqt":
						{
							// Treble gain for outputs, stored in eqGainTreble.
							if (msg.channels == "")
							{ // all channels at once
								for (int i2 = 0; i2 < ampState.outputFxControls.Length; i2++)
								{
									if (outputFxEditor.Displayed(i2))
									{ // need to update
										outputFxEditor.eqGainTrebleKnob.DeviceValue = Convert.ToInt32(msg.values);
									}
									else
									{
										ampState.outputFxControls[i2].eqGainTreble = outputFxEditor.EqGainFromDeviceValue(Convert.ToInt32(msg.values));
									}
								}
							}
							else
							{
								for (int j = 0; j < msg.channels.Length; j++)
								{
									if (outputFxEditor.Displayed(HexToInt(msg.channels[j]) - 1))
									{ // need to update
										outputFxEditor.eqGainTrebleKnob.DeviceValue = Convert.ToInt32(msg.values);
									}
									else
									{
										ampState.outputFxControls[(HexToInt(msg.channels[j]) - 1)].eqGainTreble = outputFxEditor.EqGainFromDeviceValue(Convert.ToInt32(msg.values));
									}
								}
							}
							break;
						}
					case "oeqfmc":
						{
							if (msg.channels == "")
							{ // all channels at once
								for (int i2 = 0; i2 < ampState.outputFxControls.Length; i2++)
								{
									if (outputFxEditor.Displayed(i2))
									{ // need to update
										outputFxEditor.eqFreqMetalCompKnob.DeviceValue = Convert.ToInt32(msg.values);
									}
									else
									{
										// The metal-comp EQ has its own frequency conversion,
										// EqFreqMcFromDeviceValue, separate from the band
										// frequencies.
										ampState.outputFxControls[i2].eqFreqMetalComp = outputFxEditor.EqFreqMcFromDeviceValue(Convert.ToInt32(msg.values));
									}
								}
							}
							else
							{
								for (int j = 0; j < msg.channels.Length; j++)
								{
									if (outputFxEditor.Displayed(HexToInt(msg.channels[j]) - 1))
									{ // need to update
										outputFxEditor.eqFreqMetalCompKnob.DeviceValue = Convert.ToInt32(msg.values);
									}
									else
									{
										ampState.outputFxControls[(HexToInt(msg.channels[j]) - 1)].eqFreqMetalComp = outputFxEditor.EqFreqMcFromDeviceValue(Convert.ToInt32(msg.values));
									}
								}
							}
							break;
						}
					case "oeqmc":
						{
							if (msg.channels == "")
							{ // all channels at once
								for (int i2 = 0; i2 < ampState.outputFxControls.Length; i2++)
								{
									if (outputFxEditor.Displayed(i2))
									{ // need to update
										outputFxEditor.eqGainMetalCompKnob.DeviceValue = Convert.ToInt32(msg.values);
									}
									else
									{
										// Its gain likewise uses EqGainMcFromDeviceValue rather
										// than the band gain helper.
										ampState.outputFxControls[i2].eqGainMetalComp = outputFxEditor.EqGainMcFromDeviceValue(Convert.ToInt32(msg.values));
									}
								}
							}
							else
							{
								for (int j = 0; j < msg.channels.Length; j++)
								{
									if (outputFxEditor.Displayed(HexToInt(msg.channels[j]) - 1))
									{ // need to update
										outputFxEditor.eqGainMetalCompKnob.DeviceValue = Convert.ToInt32(msg.values);
									}
									else
									{
										ampState.outputFxControls[(HexToInt(msg.channels[j]) - 1)].eqGainMetalComp = outputFxEditor.EqGainMcFromDeviceValue(Convert.ToInt32(msg.values));
									}
								}
							}
							break;
						}
					case "oagchld":
						{
							if (msg.channels == "")
							{ // all channels at once
								for (int i2 = 0; i2 < ampState.outputFxControls.Length; i2++)
								{
									if (outputFxEditor.Displayed(i2))
									{ // need to update
										outputFxEditor.agcHoldKnob.DeviceValue = Convert.ToInt32(msg.values);
									}
									else
									{
										// The AGC hold value is converted by
										// AgcHoldFromDeviceValue before it is stored.
										ampState.outputFxControls[i2].agcHold = outputFxEditor.AgcHoldFromDeviceValue(Convert.ToInt32(msg.values));
									}
								}
							}
							else
							{
								for (int j = 0; j < msg.channels.Length; j++)
								{
									if (outputFxEditor.Displayed(HexToInt(msg.channels[j]) - 1))
									{ // need to update
										outputFxEditor.agcHoldKnob.DeviceValue = Convert.ToInt32(msg.values);
									}
									else
									{
										ampState.outputFxControls[(HexToInt(msg.channels[j]) - 1)].agcHold = outputFxEditor.AgcHoldFromDeviceValue(Convert.ToInt32(msg.values));
									}
								}
							}
							break;
						}
					case "oagcrate":
						{
							if (msg.channels == "")
							{ // all channels at once
								for (int i2 = 0; i2 < ampState.outputFxControls.Length; i2++)
								{
									if (outputFxEditor.Displayed(i2))
									{ // need to update
										outputFxEditor.agcRateKnob.DeviceValue = Convert.ToInt32(msg.values);
									}
									else
									{
										// The AGC rate value is converted by
										// AgcRateFromDeviceValue before it is stored.
										ampState.outputFxControls[i2].agcRate = outputFxEditor.AgcRateFromDeviceValue(Convert.ToInt32(msg.values));
									}
								}
							}
							else
							{
								for (int j = 0; j < msg.channels.Length; j++)
								{
									if (outputFxEditor.Displayed(HexToInt(msg.channels[j]) - 1))
									{ // need to update
										outputFxEditor.agcRateKnob.DeviceValue = Convert.ToInt32(msg.values);
									}
									else
									{
										ampState.outputFxControls[(HexToInt(msg.channels[j]) - 1)].agcRate = outputFxEditor.AgcRateFromDeviceValue(Convert.ToInt32(msg.values));
									}
								}
							}
							break;
						}
					case "oagcamt":
						{
							if (msg.channels == "")
							{ // all channels at once
								for (int i2 = 0; i2 < ampState.outputFxControls.Length; i2++)
								{
									if (outputFxEditor.Displayed(i2))
									{ // need to update
										outputFxEditor.agcAmountKnob.DeviceValue = Convert.ToInt32(msg.values);
									}
									else
									{
										// The AGC amount value is converted by
										// AgcAmountFromDeviceValue before it is stored.
										ampState.outputFxControls[i2].agcAmount = outputFxEditor.AgcAmountFromDeviceValue(Convert.ToInt32(msg.values));
									}
								}
							}
							else
							{
								for (int j = 0; j < msg.channels.Length; j++)
								{
									if (outputFxEditor.Displayed(HexToInt(msg.channels[j]) - 1))
									{ // need to update
										outputFxEditor.agcAmountKnob.DeviceValue = Convert.ToInt32(msg.values);
									}
									else
									{
										ampState.outputFxControls[(HexToInt(msg.channels[j]) - 1)].agcAmount = outputFxEditor.AgcAmountFromDeviceValue(Convert.ToInt32(msg.values));
									}
								}
							}
							break;
						}
					case "ohpf":
						{
							if (msg.channels == "")
							{ // all channels at once
								for (int i2 = 0; i2 < ampState.outputFxControls.Length; i2++)
								{
									if (outputFxEditor.Displayed(i2))
									{ // need to update
										outputFxEditor.filterHighPassButton.DeviceValue = Convert.ToInt32(msg.values);
									}
									else
									{
										// The output high-pass setting is stored raw, as the input
										// high-pass setting is.
										ampState.outputFxControls[i2].outHpFilter = Convert.ToInt32(msg.values);
									}
								}
							}
							else
							{
								for (int j = 0; j < msg.channels.Length; j++)
								{
									if (outputFxEditor.Displayed(HexToInt(msg.channels[j]) - 1))
									{ // need to update
										outputFxEditor.filterHighPassButton.DeviceValue = Convert.ToInt32(msg.values);
									}
									else
									{
										ampState.outputFxControls[(HexToInt(msg.channels[j]) - 1)].outHpFilter = Convert.ToInt32(msg.values);
									}
								}
							}
							break;
						}
					case "olpf":
						{
							if (msg.channels == "")
							{ // all channels at once
								for (int i2 = 0; i2 < ampState.outputFxControls.Length; i2++)
								{
									if (outputFxEditor.Displayed(i2))
									{ // need to update
										outputFxEditor.filterLowPassButton.DeviceValue = Convert.ToInt32(msg.values);
									}
									else
									{
										// The low-pass setting is also stored raw, with no
										// conversion.
										ampState.outputFxControls[i2].outLpFilter = Convert.ToInt32(msg.values);
									}
								}
							}
							else
							{
								for (int j = 0; j < msg.channels.Length; j++)
								{
									if (outputFxEditor.Displayed(HexToInt(msg.channels[j]) - 1))
									{ // need to update
										outputFxEditor.filterLowPassButton.DeviceValue = Convert.ToInt32(msg.values);
									}
									else
									{
										ampState.outputFxControls[(HexToInt(msg.channels[j]) - 1)].outLpFilter = Convert.ToInt32(msg.values);
									}
								}
							}
							break;
						}
					case "odly":
						{
							if (msg.channels == "")
							{ // all channels at once
								for (int i2 = 0; i2 < ampState.outputFxControls.Length; i2++)
								{
									if (outputFxEditor.Displayed(i2))
									{ // need to update
										outputFxEditor.delayKnob.DeviceValue = Convert.ToInt32(msg.values);
									}
									else
									{
										// The delay is converted by OutputDelayFromDeviceValue
										// before it is stored.
										ampState.outputFxControls[i2].delay = outputFxEditor.OutputDelayFromDeviceValue(Convert.ToInt32(msg.values));
									}
								}
							}
							else
							{
								for (int j = 0; j < msg.channels.Length; j++)
								{
									if (outputFxEditor.Displayed(HexToInt(msg.channels[j]) - 1))
									{ // need to update
										outputFxEditor.delayKnob.DeviceValue = Convert.ToInt32(msg.values);
									}
									else
									{
										ampState.outputFxControls[(HexToInt(msg.channels[j]) - 1)].delay = outputFxEditor.OutputDelayFromDeviceValue(Convert.ToInt32(msg.values));
									}
								}
							}
							break;
						}
					case "oname":
						{
							if (msg.channels == "")
							{ // all channels at once
								// Every output name gets the same string.
								for (int i2 = 0; i2 < outputUserNames.Length; i2++)
								{
									outputUserNames[i2].Name = msg.values;
								}
							}
							else
							{
								for (int j = 0; j < msg.channels.Length; j++)
								{
									outputUserNames[(HexToInt(msg.channels[j]) - 1)].Name = msg.values;
								}
							}
							break;
						}
					case "ocal":
						{
							// An empty channel string sets both A and B. A value of "-35" gives
							// -3.5 on each.
							if (msg.channels == "")
							{
								calibrationForm.OutputCalibrationLevelA = Convert.ToDouble(msg.values) / 10.0;
								calibrationForm.OutputCalibrationLevelB = Convert.ToDouble(msg.values) / 10.0;
							}
							else if (HexToInt(msg.channels[0]) == 1)
							{
								// Only the first channel character is checked. A value of 1 sets
								// A.
								calibrationForm.OutputCalibrationLevelA = Convert.ToDouble(msg.values) / 10.0;
							}
							else
							{
								// Any other first channel sets B.
								calibrationForm.OutputCalibrationLevelB = Convert.ToDouble(msg.values) / 10.0;
							}
							break;
						}
					case "loopmode":
						{
							// On Basic and DL207, mode 0 maps to button index 2. Mode n from 1
							// upward maps to index n - 1, so mode 1 sets button 0 and mode 3 sets
							// button 2.
							if (appState.AmpModel == AppState.eAmpModel.Basic || appState.AmpModel == AppState.eAmpModel.DL207)
							{
								// Only the selected button is set to 1 here. Other mode buttons
								// are not cleared in this method.
								if (Convert.ToInt32(msg.values) == 0) mainModeButtons[2].DeviceValue = 1;
								else mainModeButtons[Convert.ToInt32(msg.values) - 1].DeviceValue = 1;
							}
							else
							{
								// Other models use index n - 1 for every mode value.
								mainModeButtons[Convert.ToInt32(msg.values) - 1].DeviceValue = 1;
							}
							break;
						}
					case "loopcur":
						{

							string[] values;
							// The value is a comma-separated list. Only fields 0 and 2 are read
							// below.
							values = msg.values.Split(',');
							if (appState.AmpModel == AppState.eAmpModel.Basic || appState.AmpModel == AppState.eAmpModel.DL207)
							{
								// A message that does not split into exactly four fields is
								// ignored, and neither average changes.
								if (values.Length == 4)
								{
									MixerControls.PushButton loopbutton;
									// The phased array button decides the calibration sub-mode
									// when main mode button 1 is on. Otherwise the loop button
									// decides it.
									if (mainModeButtons[1].InternalValue == 1)
									{
										loopbutton = calibrationForm.calPhasedArrayButton;
									}
									else
									{
										loopbutton = calibrationForm.calLoopButton;
									}
									// On these models the channel string picks the loop. "1"
									// updates loop A unless the selected button reads 1. Any other
									// channel string updates loop B according to the button.
									if (msg.channels == "1")
									{
										if (loopbutton.InternalValue != 1)
										{
											// Running average: the old value weighted by 3, plus
											// the new reading in tenths, divided by LOOP_SAMPLES
											// and rounded to three places. With an old average of
											// 2.0 and a field of "25", the sum is 6.0 + 2.5 = 8.5
											// before the division. The readout shows two decimals.
											loopACurAvg = Math.Round((loopACurAvg * 3 + Convert.ToDouble(values[0]) / 10.0) / LOOP_SAMPLES, 3);
											calibrationForm.calCurrentReadout.Name = String.Format("{0:0.00}", loopACurAvg);
										}
									}
									else if (loopbutton.InternalValue == 1)
									{
										// When the button reads 1, loop B's average, taken from
										// field 0, is shown on the main current readout.
										loopBCurAvg = Math.Round((loopBCurAvg * 3 + Convert.ToDouble(values[0]) / 10.0) / LOOP_SAMPLES, 3);
										calibrationForm.calCurrentReadout.Name = String.Format("{0:0.00}", loopBCurAvg);
									}
									else if (loopbutton.InternalValue == 2)
									{
										// When the button reads 2, the same loop B average is
										// shown on the separate loop B readout instead.
										loopBCurAvg = Math.Round((loopBCurAvg * 3 + Convert.ToDouble(values[0]) / 10.0) / LOOP_SAMPLES, 3);
										calibrationForm.calCurrentLoopBReadout.Name = String.Format("{0:0.00}", loopBCurAvg);
									}
								}
							} else
							{
								if (values.Length == 4)
								{
									MixerControls.PushButton loopbutton;
									if (mainModeButtons[1].InternalValue == 1)
									{
										loopbutton = calibrationForm.calPhasedArrayButton;
									}
									else
									{
										loopbutton = calibrationForm.calLoopButton;
									}
									// On other models the channel is not checked. Button 0 updates
									// loop A from field 0.
									if (loopbutton.InternalValue == 0)
									{
										loopACurAvg = Math.Round((loopACurAvg * 3 + Convert.ToDouble(values[0]) / 10.0) / LOOP_SAMPLES, 3);
										calibrationForm.calCurrentReadout.Name = String.Format("{0:0.00}", loopACurAvg);
									}
									else if (loopbutton.InternalValue == 1)
									{
										// Button 1 updates loop B from field 2, not field 0, and
										// shows it on the main readout.
										loopBCurAvg = Math.Round((loopBCurAvg * 3 + Convert.ToDouble(values[2]) / 10.0) / LOOP_SAMPLES, 3);
										calibrationForm.calCurrentReadout.Name = String.Format("{0:0.00}", loopBCurAvg);
									}
									else
									{
										// Any other button value updates both loops, A from field
										// 0 and B from field 2, each on its own readout.
										loopACurAvg = Math.Round((loopACurAvg * 3 + Convert.ToDouble(values[0]) / 10.0) / LOOP_SAMPLES, 3);
										calibrationForm.calCurrentReadout.Name = String.Format("{0:0.00}", loopACurAvg);
										loopBCurAvg = Math.Round((loopBCurAvg * 3 + Convert.ToDouble(values[2]) / 10.0) / LOOP_SAMPLES, 3);
										calibrationForm.calCurrentLoopBReadout.Name = String.Format("{0:0.00}", loopBCurAvg);
									}
								}
							}
							break;
						}
					case "netusestaticip":
						{
							// Only the number 1 gives true. Any other number, including 0, gives
							// false.
							NetworkInfo.UseStaticIP = (Convert.ToInt32(msg.values) == 1) ? true : false;
							break;
						}
					case "netip":
						{
							// The network strings from here down are copied into NetworkInfo
							// without any parsing or checking.
							NetworkInfo.StaticIP = msg.values;
							break;
						}
					case "netsubm":
						{
							NetworkInfo.StaticSubnetMask = msg.values;
							break;
						}
					case "netgw":
						{
							NetworkInfo.StaticGateway = msg.values;
							break;
						}
					case "netdns":
						{
							NetworkInfo.StaticDNS = msg.values;
							break;
						}
					case "netasgip":
						{
							NetworkInfo.AssignedIP = msg.values;
							break;
						}
					case "netasgsubm":
						{
							NetworkInfo.AssignedSubnetMask = msg.values;
							break;
						}
					case "netasggw":
						{
							NetworkInfo.AssignedGateway = msg.values;
							break;
						}
					case "netasgdns":
						{
							NetworkInfo.AssignedDNS = msg.values;
							break;
						}
					case "netmacaddr":
						{
							NetworkInfo.MacAddress = msg.values;
							break;
						}
					case "nspingip":
						{
							NetworkInfo.AssignedMLMIP = msg.values;
							break;
						}
					case "nspingport":
						{
							NetworkInfo.AssignedMLMPort = msg.values;
							break;
						}
					case "nspingprotocol":
						{
							string protocol;
							if (msg.values == "6") // TCP
							{
								protocol = "TCP";
							}
							else if (msg.values == "17") // UDP
							{
								protocol = "UDP";
							}
							else
							{
								// Any value other than "6" or "17", including an empty string, is
								// shown as "Off".
								protocol = "Off";
							}
							// NetworkInfo stores the label text, not the protocol number.
							NetworkInfo.AssignedMLMPingType = protocol;
							break;
						}
					case "nspinginterval":
						{
							NetworkInfo.AssignedMLMTime = msg.values;
							break;
						}
					case "nspinghostname":
						{
							NetworkInfo.AssignedMLMHostName = msg.values;
							break;
						}
					case "dntasgip":
						{
							NetworkInfo.DanteAssignedIP = msg.values;
							break;
						}
					case "dntasgsubm":
						{
							NetworkInfo.DanteAssignedSubnetMask = msg.values;
							break;
						}
					case "dntasggw":
						{
							NetworkInfo.DanteAssignedGateway = msg.values;
							break;
						}
					case "dntmacaddr":
						{
							NetworkInfo.DanteMacAddress = msg.values;
							// The address is stored first and then compared. Only the exact
							// upper-case string matches, so any other value leaves the controls
							// unchanged.
							if (NetworkInfo.DanteMacAddress == "FF:FF:FF:FF:FF:FF")
							{ // disable all Dante inputs
								// Here j indexes inputs directly, starting at 0, over every input.
								for (int j = 0; j < inputChannelType.Length; j++)
								{
									if (inputChannelType[j] == eInputChannelTypes.Digital)
									{
										// On Basic, DL207 and DL210_20, each digital input loses
										// its routing knobs, mute, effects button and fader.
										if (appState.AmpModel == AppState.eAmpModel.Basic || appState.AmpModel == AppState.eAmpModel.DL207 || appState.AmpModel == AppState.eAmpModel.DL210_20)
										{
											for (int i2 = 0; i2 < inputKnobs.GetLength(1); i2++)
											{
												inputKnobs[j, i2].Enabled = false;
											}
											inputMuteButtons[j].Enabled = false;
											inputFxButtons[j].Enabled = false;
											inputFaders[j].Enabled = false;
										}
										else
										{
											// On other models, the digital input's type button is
											// reset to 0 and disabled, and its other controls stay
											// enabled.
											inputTypeButtons[j].InternalValue = 0;
											inputTypeButtons[j].Enabled = false;
										}
									}
								}
							}
							break;
						}
					case "dntname":
						{
							NetworkInfo.DanteName = msg.values;
							break;
						}
					case "dntdefaultname":
						{
							NetworkInfo.DanteDefaultName = msg.values;
							break;
						}
					case "prsname":
						{
							// Only the exact channel strings "1" to "4" store a preset name. Other
							// strings, such as "5" or "12", are ignored.
							if (msg.channels == "1")
							{
								userPreset1 = msg.values;
							}
							else if (msg.channels == "2")
							{
								userPreset2 = msg.values;
							}
							else if (msg.channels == "3")
							{
								userPreset3 = msg.values;
							}
							else if (msg.channels == "4")
							{
								userPreset4 = msg.values;
							}
							break;
						}

					case "picontrol":
						{
							// When the priority form is open, it is reloaded so that the new
							// channel appears together with the threshold it already shows.
							// Otherwise only ampState is updated.
							if (priorityForm.Displayed())
							{ // need to update
								int ch, thr;
								// ch and thr get start values before they are passed by ref, so
								// they are defined even if SaveControlValues leaves them
								// unchanged.
								ch = 0;
								thr = -30;
								priorityForm.SaveControlValues(ref ch, ref thr);
								// The saved ch is discarded and replaced by the received channel,
								// while the saved threshold is kept.
								priorityForm.LoadControlValues(Convert.ToInt32(msg.values), thr);
							}
							else
							{
								ampState.inputPriorityChannel = Convert.ToInt32(msg.values);
							}
							// The priority buttons are refreshed on both paths, whether the form
							// is open or not.
							UpdatePriorityButtons();
							break;
						}
					case "pithresh":
						{
							if (priorityForm.Displayed())
							{ // need to update
								int ch, thr;
								ch = 0;
								thr = -30;
								priorityForm.SaveControlValues(ref ch, ref thr);
								// This case is the reverse of "picontrol": the form's current
								// channel is kept, and the threshold is replaced with the received
								// value after conversion.
								priorityForm.LoadControlValues(ch, priorityForm.ThresholdFromDeviceValue(Convert.ToInt32(msg.values)));
							}
							else
							{
								// The stored threshold is in converted units, matching what the
								// form shows. This case does not call UpdatePriorityButtons.
								ampState.inputPriorityThreshold = priorityForm.ThresholdFromDeviceValue(Convert.ToInt32(msg.values));
							}
							break;
						}
				}
			}
		}

	}



}
