#!/usr/bin/env bash
# Builds everything and runs the tests under Mono; ends with one line "N passed, N failed".
set -uo pipefail
cd "$(dirname "$0")/.."
dotnet build Enterprise.sln -nologo -v q -clp:NoSummary || exit 1
# AT stand-in (stubs/AT, built by stubs/AT/build.sh) on ENTERPRISE_AT_URL, stopped on exit
export ENTERPRISE_AT_URL=${ENTERPRISE_AT_URL:-http://127.0.0.1:14380/}
if [ -f stubs/AT/bin/Debug/net10.0/AT.dll ]; then
  dotnet stubs/AT/bin/Debug/net10.0/AT.dll "$ENTERPRISE_AT_URL" stubs/AT/Certificados/chaves/ChavePrivadaAT.pem 599999993/0037=testes1234 >/dev/null &
  at_pid=$!; trap 'kill $at_pid 2>/dev/null' EXIT
  at_port=${ENTERPRISE_AT_URL##*:}; for i in $(seq 50); do (echo >/dev/tcp/127.0.0.1/${at_port%%/*}) 2>/dev/null && break; sleep 0.2; done
fi
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
out=$(mktemp)
mono "$runner" tests/Enterprise.Tests/bin/Debug/net48/Enterprise.Tests.dll -noappdomain "$@" | tee "$out"
rc=${PIPESTATUS[0]}
total=$(grep -oP 'Total: \K[0-9]+' "$out" | tail -1); failed=$(grep -oP 'Failed: \K[0-9]+' "$out" | tail -1)
errors=$(grep -oP 'Errors: \K[0-9]+' "$out" | tail -1); skipped=$(grep -oP 'Skipped: \K[0-9]+' "$out" | tail -1)
rm -f "$out"
echo "$(( ${total:-0} - ${failed:-0} - ${skipped:-0} )) passed, $(( ${failed:-0} + ${errors:-0} )) failed"
[ "$rc" -eq 0 ] && [ -n "${total:-}" ]
