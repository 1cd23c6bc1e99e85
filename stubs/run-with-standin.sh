#!/bin/bash
# Starts socat, the amplifier stand-in (as the model given, DL210 by default) and the program
# with the serial-line shim. In the program, Settings -> port /tmp/ttyHost, then Amp.
cd "$(dirname "$0")/.."
socat pty,raw,echo=0,link=/tmp/ttyAmp pty,raw,echo=0,link=/tmp/ttyHost &
SOCAT=$!
sleep 1
mono stubs/AmpStandIn.exe /tmp/ttyAmp "${1:-DL210}" &
STANDIN=$!
PROGRAM="$PWD/src/bin/Release/net48/DigiLoop.exe"
LD_PRELOAD="$PWD/stubs/serialshim.so" mono "$PROGRAM"
# A change of model restarts the program in a new process: wait for that one too. Only this
# user's program from this checkout counts, so another instance elsewhere is not waited for.
while pgrep -u "$(id -u)" -f "$PROGRAM" >/dev/null; do sleep 1; done
kill $STANDIN $SOCAT 2>/dev/null
