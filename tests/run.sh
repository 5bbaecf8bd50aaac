#!/bin/bash
# Builds the stand-ins and runs every test under Xvfb, the way README says.
set -e
cd "$(dirname "$0")/.."
bash stubs/build.sh
export MONO_IOMAP=all PATH="$PWD/stubs/bin:$PATH" LD_LIBRARY_PATH="$PWD/stubs/bin${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
exec flock /tmp/systool3-tests.lock xvfb-run -a -s "-screen 0 1280x800x24" dotnet test tests/Systool3.Tests "$@"
