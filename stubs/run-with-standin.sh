#!/bin/bash
# Starts socat, the amplifier stand-in (as the model given, DL210 by default) and the program
# with the serial-line shim. In the program, Settings -> port /tmp/ttyHost, then Amp.
cd "$(dirname "$0")/.."
socat pty,raw,echo=0,link=/tmp/ttyAmp pty,raw,echo=0,link=/tmp/ttyHost &
SOCAT=$!
sleep 1
mono stubs/AmpStandIn.exe /tmp/ttyAmp "${1:-DL210}" &
STANDIN=$!
LD_PRELOAD="$PWD/stubs/serialshim.so" mono src/bin/Release/net48/DigiLoop.exe
# A change of model restarts the program in a new process: wait for that one too.
while pgrep -f "net48/DigiLoop.exe" >/dev/null; do sleep 1; done
kill $STANDIN $SOCAT 2>/dev/null
