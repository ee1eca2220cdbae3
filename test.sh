#!/usr/bin/env bash
# Builds every project of the solution and runs the tests (xunit console under mono, inside xvfb-run).
set -e
cd "$(dirname "$0")"
dotnet build HTTPClient_demo.sln -nologo -v q
export LD_PRELOAD=$(stubs/line.sh --shim)     # lets Mono's SerialPort open the pty lines to stubs/RfidModule
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: *//')
xvfb-run -a mono "$packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe" tests/bin/Debug/net48/Tests.dll "$@"
