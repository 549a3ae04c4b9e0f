#!/usr/bin/env bash
# Builds the updater and starts it from its output folder, with the stand-ins of stubs/ in place.
# Under a desktop it opens there; without one (no DISPLAY) it runs under Xvfb.
set -e
cd "$(dirname "$0")"
dotnet build src/Syratra/Syratra.csproj -nologo -v q
cd src/Syratra/bin/Debug/net48
export MONO_IOMAP=all
if [ -n "$DISPLAY" ]; then mono Syratra.exe; else xvfb-run -a -s "-screen 0 1024x768x24" mono Syratra.exe; fi
