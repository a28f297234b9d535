#!/usr/bin/env bash
# Builds the program, brings up the database with the demo application (db/load.sh), puts the stand-ins of
# the Windows programs the tools start on PATH and starts MetaApp under Mono on the current X display.
# Arguments go to the program: -creator, -run, -debug, -backup (see README).
set -euo pipefail
cd "$(dirname "$0")"
bash build.sh
bash db/load.sh
export MONO_IOMAP=all PATH="$PWD/stubs/hosts:$PATH"
cd MetaApp/bin/Debug/net48
exec mono MetaApp.exe "$@"
