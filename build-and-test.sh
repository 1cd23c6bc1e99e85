#!/bin/bash
# Builds the program, the amplifier stand-in and the tests, then runs the tests under Mono on a
# virtual X display.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build tests/DigiLoop.Tests/DigiLoop.Tests.csproj -c Release
mcs -out:stubs/AmpStandIn.exe stubs/AmpStandIn.cs
gcc -shared -fPIC -o stubs/serialshim.so stubs/serialshim.c -ldl
# The link tests open a pseudo-terminal with Mono's SerialPort, which needs the serial-line shim.
xvfb-run -a -s "-screen 0 1280x1024x24" env LD_PRELOAD="$PWD/stubs/serialshim.so" mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
    tests/DigiLoop.Tests/bin/Release/net48/DigiLoop.Tests.dll
