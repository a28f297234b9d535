#!/usr/bin/env bash
# Builds the program; "bash build.sh test" then runs all tests (they need the database of db/load.sh
# and an X display: run them under xvfb-run).
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build MetaApp.slnx
if [ "${1:-}" = "test" ]; then
   dotnet test tests/MetaApp.Tests.csproj --no-build
fi
