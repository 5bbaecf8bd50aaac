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

if stale bin/lscal.exe lscal.cs; then
    mcs -nologo -out:bin/lscal.exe lscal.cs
fi
# regedit.exe and notepad.exe are started by bare name: Mono finds a managed .exe on PATH but then runs
# "mono <bare name>" from the caller's folder. So on PATH they are scripts that run bin/managed/<name>.exe.
mkdir -p bin/managed
for name in regedit notepad; do
    if stale bin/managed/$name.exe $name.cs; then
        mcs -nologo -out:bin/managed/$name.exe $name.cs
    fi
    if stale bin/$name.exe build.sh; then
        printf '#!/bin/sh\nexec mono "$(dirname "$0")/managed/%s.exe" "$@"\n' $name > bin/$name.exe.tmp
        chmod +x bin/$name.exe.tmp && mv bin/$name.exe.tmp bin/$name.exe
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
