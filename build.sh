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
   # Under Mono the test host now and then stays alive after the last test has reported; once xunit says
   # "Finished" the host gets 30 s to exit and is then stopped. The verdict is the tests' own results.
   run_tests() {
      log=$(mktemp)
      setsid dotnet test tests/MetaApp.Tests.csproj --no-build --logger "console;verbosity=detailed" > "$log" 2>&1 &
      run=$!
      while kill -0 $run 2>/dev/null && ! grep -q "Finished: *MetaApp.Tests" "$log"; do sleep 1; done
      for _ in $(seq 30); do kill -0 $run 2>/dev/null || break; sleep 1; done
      pkill -g $run -f "testhost.net48.exe" 2>/dev/null || true
      wait $run || true
      cat "$log"
      passed=$(grep -c "^  Passed " "$log" || true)
      failed=$(grep -c "^  Failed " "$log" || true)
      rm -f "$log"
   }
   run_tests
   # A host that aborts before reporting any test is started once more.
   if [ "$passed" = 0 ] && [ "$failed" = 0 ]; then run_tests; fi
   echo "$passed passed, $failed failed"
   [ "$failed" = 0 ] && [ "$passed" -gt 0 ]
fi
