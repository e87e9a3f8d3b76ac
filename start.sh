#!/usr/bin/env bash
# Starts the program here: the server stand-ins, the build, then CETimeSync under Mono on an
# X virtual frame buffer (set DISPLAY to use a display of your own).
set -eu
cd "$(dirname "$0")"
bash stubs/start-servers.sh
dotnet build CETimeSync.csproj
cd bin/Debug/net48
export MONO_IOMAP=all
if [ -n "${DISPLAY:-}" ]; then exec mono CETimeSync.exe; fi
exec xvfb-run -a mono CETimeSync.exe
