#!/usr/bin/env bash
# Builds the updater and starts it from its output folder, with the stand-ins of stubs/ in place:
# the vendor's server is stubs/server/, served on 127.0.0.1:8307 while the updater runs, and
# stubs/Domainlist.inc points the updater at it. Under a desktop the window opens there; without
# one (no DISPLAY) it runs under Xvfb.
set -e
cd "$(dirname "$0")"
dotnet build src/Syratra/Syratra.csproj -nologo -v q
python3 -m http.server 8307 --bind 127.0.0.1 --directory stubs/server >/dev/null 2>&1 &
server=$!
trap 'kill $server' EXIT
cp -n stubs/Domainlist.inc src/Syratra/bin/Debug/net48/
cd src/Syratra/bin/Debug/net48
export MONO_IOMAP=all
if [ -n "$DISPLAY" ]; then mono Syratra.exe; else xvfb-run -a -s "-screen 0 1024x768x24" mono Syratra.exe; fi
