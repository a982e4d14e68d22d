#!/usr/bin/env bash
# Builds everything and runs the tests under Mono; ends with one line "N passed, N failed".
set -uo pipefail
cd "$(dirname "$0")/.."
bash stubs/AT/build.sh || exit 1
dotnet build Enterprise.sln -nologo -v q -clp:NoSummary || exit 1
pids=(); dirs=()
trap 'kill ${pids[@]} 2>/dev/null; rm -rf ${dirs[@]}' EXIT
waitport() { for i in $(seq 50); do (exec 3<>/dev/tcp/127.0.0.1/$1) 2>/dev/null && break; sleep 0.2; done; }
# SQL Server stand-in on 127.0.0.1:$SQL_PORT (default 14333) with a temporary data folder, unless ENTERPRISE_SQLSERVER points elsewhere
if [ -z "${ENTERPRISE_SQLSERVER:-}" ]; then
  dotnet build stubs/SqlServer/SqlServer.csproj -nologo -v q -clp:NoSummary || exit 1
  sqldata=$(mktemp -d); dirs+=("$sqldata"); SQL_PORT=${SQL_PORT:-14333}
  dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll $SQL_PORT "$sqldata" sa=sa >/dev/null 2>&1 &
  pids+=($!); waitport $SQL_PORT; export ENTERPRISE_SQLSERVER=127.0.0.1,$SQL_PORT
fi
# AT stand-in on ENTERPRISE_AT_URL
export ENTERPRISE_AT_URL=${ENTERPRISE_AT_URL:-http://127.0.0.1:14380/}
dotnet stubs/AT/bin/Debug/net10.0/AT.dll "$ENTERPRISE_AT_URL" stubs/AT/Certificados/chaves/ChavePrivadaAT.pem 599999993/0037=testes1234 >/dev/null &
pids+=($!); at_port=${ENTERPRISE_AT_URL##*:}; waitport ${at_port%%/*}
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
out=$(mktemp)
mono "$runner" tests/Enterprise.Tests/bin/Debug/net48/Enterprise.Tests.dll -noappdomain -parallel none "$@" | tee "$out"
rc=${PIPESTATUS[0]}
total=$(grep -oP 'Total: \K[0-9]+' "$out" | tail -1); failed=$(grep -oP 'Failed: \K[0-9]+' "$out" | tail -1)
errors=$(grep -oP 'Errors: \K[0-9]+' "$out" | tail -1); skipped=$(grep -oP 'Skipped: \K[0-9]+' "$out" | tail -1)
rm -f "$out"
echo "$(( ${total:-0} - ${failed:-0} - ${skipped:-0} )) passed, $(( ${failed:-0} + ${errors:-0} )) failed"
[ "$rc" -eq 0 ] && [ -n "${total:-}" ]
