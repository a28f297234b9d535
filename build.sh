#!/usr/bin/env bash
# Builds the program; "bash build.sh test" then runs all tests (they need the database of db/load.sh
# and an X display: run them under xvfb-run).
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
# cmd.exe, pg_dump.exe and psql.exe, the Windows programs the tools start, are stand-ins on PATH
export PATH="$PWD/stubs/hosts:$PATH"
dotnet build MetaApp.slnx
if [ "${1:-}" = "test" ]; then
   dotnet test tests/MetaApp.Tests.csproj --no-build
fi
