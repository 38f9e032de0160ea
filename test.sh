#!/bin/bash
# Builds the whole solution and runs the tests under Mono inside a virtual X display.
set -eo pipefail
cd "$(dirname "$0")"
dotnet build Valnenix.sln -nologo -v q
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
export MONO_IOMAP=all
# Mono 6.8 frees, with an unloaded AppDomain, generic code that Unity first ran there, and the
# next container built elsewhere crashed the runtime (SIGSEGV) in about one run of three; without
# generic code sharing it didn't in any of 18 runs.
export MONO_ENV_OPTIONS="-O=-gshared"
# Each run keeps the programs' saved settings (user.config) in a folder of its own, so no earlier
# or concurrent run changes what a test starts from.
export XDG_DATA_HOME=$(mktemp -d)
# A crash of the Mono runtime itself aborts at once instead of waiting on a debugger backtrace.
export MONO_DEBUG=no-gdb-backtrace
log=$(mktemp)
# A run that the runtime still crashes, or that hangs past the time limit, is run again (twice at
# most). A run that ends with failed tests is not.
for attempt in 1 2 3; do
    status=0
    timeout 300 xvfb-run -a mono "$runner" tests/bin/Debug/net48/Valnenix.Tests.dll -noshadow -parallel none > "$log" 2>&1 || status=$?
    cat "$log"
    if [ "$status" -lt 124 ]; then break; fi
    echo "test runner ended abnormally (exit $status); running the tests again"
done
summary=$(grep -E "^=== TEST EXECUTION SUMMARY ===" -A 5 "$log" | grep -E "Total: " | tail -1 || true)
total=$(echo "$summary" | sed -E 's/.*Total: ([0-9]+).*/\1/')
failed=$(echo "$summary" | sed -E 's/.*Failed: ([0-9]+).*/\1/')
skipped=$(echo "$summary" | sed -E 's/.*Skipped: ([0-9]+).*/\1/')
errors=$(echo "$summary" | sed -E 's/.*Errors: ([0-9]+).*/\1/')
total=${total:-0}; failed=${failed:-0}; skipped=${skipped:-0}; errors=${errors:-0}
passed=$((total - failed - skipped))
failed=$((failed + errors))
echo "$passed passed, $failed failed"
[ "$failed" = "0" ] && [ "$total" -gt 0 ]
