#!/bin/bash
# Starts Systool 3 here with its stand-ins: run/ keeps the databases and a copy of the stub drive
# (standing in for C:\) across starts (RUN=folder picks another); delete it for a fresh machine. Uses $DISPLAY, else its own Xvfb :99.
set -e
cd "$(dirname "$0")/.."
sh stubs/build.sh
flock /tmp/systool3-tests.lock dotnet build -v q -nologo src/Systool3.csproj >/dev/null
RUN="${RUN:-$PWD/run}"
mkdir -p "$RUN"
[ -d "$RUN/drive" ] || cp -r stubs/drive "$RUN/drive"
[ -f "$RUN/SimDB.db" ] || cp src/bin/Debug/net48/SimDB.db "$RUN/"
[ -f "$RUN/saveDB.db" ] || cp src/bin/Debug/net48/saveDB.db "$RUN/"
if [ -z "$DISPLAY" ]; then
    Xvfb :99 -screen 0 1280x800x24 >/dev/null 2>&1 &
    export DISPLAY=:99
    sleep 1
fi
export MONO_IOMAP=all SystemDrive="$RUN/drive" USERPROFILE="$RUN/drive/Users/tech"
export PATH="$PWD/stubs/bin:$PATH" LD_LIBRARY_PATH="$PWD/stubs/bin${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
exe="$PWD/src/bin/Debug/net48/Systool3.exe"
cd "$RUN"
exec mono "$exe"
