#!/bin/sh
# Builds the stand-ins into stubs/bin: the user32/shell32 native stand-in (libwinapi.so with
# libuser32.so and libshell32.so links) and the managed stand-in programs. Quiet; fails loudly.
set -e
cd "$(dirname "$0")"
mkdir -p bin

# stale OUT SRC: true when OUT is missing or older than SRC
stale() { [ ! -e "$1" ] || [ "$2" -nt "$1" ]; }

if stale bin/libwinapi.so native/winapi.c; then
    cc -shared -fPIC -O2 -o bin/libwinapi.so native/winapi.c
fi
ln -sf libwinapi.so bin/libuser32.so
ln -sf libwinapi.so bin/libshell32.so

for name in regedit notepad lscal; do
    if stale bin/$name.exe $name.cs; then
        mcs -nologo -out:bin/$name.exe $name.cs
    fi
done
if stale bin/launcher launcher.c; then
    cc -O2 -o bin/launcher launcher.c
fi

# Put the program stand-ins where SimDB's MiscPaths and ButtonTable say the simulator PC keeps them:
# the calibration programs get lscal.exe, every other program the native launcher.
grep -o "Program Files[^']*\.exe" ../src/Data/SimDB.sql | sort -u | while read -r exe; do
    target="drive/$(printf '%s' "$exe" | tr '\\' /)"
    mkdir -p "$(dirname "$target")"
    case "$exe" in
        *Calibrate.exe) cp bin/lscal.exe "$target" ;;
        *) cp bin/launcher "$target" ;;
    esac
done
