#!/usr/bin/env bash
# Builds everything and runs the tests under Mono; ends with one line "N passed, N failed".
set -uo pipefail
cd "$(dirname "$0")/.."
dotnet build Enterprise.sln -nologo -v q -clp:NoSummary || exit 1
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
out=$(mktemp)
mono "$runner" tests/Enterprise.Tests/bin/Debug/net48/Enterprise.Tests.dll -noappdomain "$@" | tee "$out"
rc=${PIPESTATUS[0]}
total=$(grep -oP 'Total: \K[0-9]+' "$out" | tail -1); failed=$(grep -oP 'Failed: \K[0-9]+' "$out" | tail -1)
errors=$(grep -oP 'Errors: \K[0-9]+' "$out" | tail -1); skipped=$(grep -oP 'Skipped: \K[0-9]+' "$out" | tail -1)
rm -f "$out"
echo "$(( ${total:-0} - ${failed:-0} - ${skipped:-0} )) passed, $(( ${failed:-0} + ${errors:-0} )) failed"
[ "$rc" -eq 0 ] && [ -n "${total:-}" ]
