#!/bin/bash
# Builds the whole solution and runs the tests under Mono inside a virtual X display.
set -eo pipefail
cd "$(dirname "$0")"
dotnet build Valnenix.sln -nologo -v q
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
export MONO_IOMAP=all
xvfb-run -a mono "$runner" tests/bin/Debug/net48/Valnenix.Tests.dll -noshadow -parallel none 2>&1 | tee /tmp/valnenix-tests.log || true
summary=$(grep -E "^=== TEST EXECUTION SUMMARY ===" -A 5 /tmp/valnenix-tests.log | grep -E "Total: " | tail -1)
total=$(echo "$summary" | sed -E 's/.*Total: ([0-9]+).*/\1/')
failed=$(echo "$summary" | sed -E 's/.*Failed: ([0-9]+).*/\1/')
skipped=$(echo "$summary" | sed -E 's/.*Skipped: ([0-9]+).*/\1/')
errors=$(echo "$summary" | sed -E 's/.*Errors: ([0-9]+).*/\1/')
passed=$((total - failed - skipped))
failed=$((failed + errors))
echo "$passed passed, $failed failed"
[ "$failed" = "0" ] && [ "$total" -gt 0 ]
