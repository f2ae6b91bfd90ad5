#!/usr/bin/env bash
# Installs what is missing, builds every part, lays the run-time data into place and runs the tests.
# The last line it prints is "N passed, N failed".
set -euo pipefail
cd "$(dirname "$0")"
need=""
for p in mono-complete xvfb xauth libgdiplus; do dpkg -s "$p" >/dev/null 2>&1 || need="$need $p"; done
if [ -n "$need" ]; then
  apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $need >/dev/null
fi
dotnet build DocumentManagement.sln -c Release -nologo -v q -clp:ErrorsOnly
bash install.sh
export MONO_IOMAP=all
# a temp folder of its own, so that the pipes and marker files of concurrent runs do not meet
export TMPDIR=$(mktemp -d)
log=$(mktemp)
set +e
xvfb-run -a mono ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe \
  out/DocumentManagement.Tests.dll -noshadow -parallel none 2>&1 | tee "$log"
set -e
total=$(grep -oP 'Total: \K[0-9]+' "$log" | tail -1); total=${total:-0}
failed=$(grep -oP 'Failed: \K[0-9]+' "$log" | tail -1); failed=${failed:-0}
errors=$(grep -oP 'Errors: \K[0-9]+' "$log" | tail -1); errors=${errors:-0}
skipped=$(grep -oP 'Skipped: \K[0-9]+' "$log" | tail -1); skipped=${skipped:-0}
failed=$((failed + errors))
echo "$((total - failed - skipped)) passed, $failed failed"
[ "$failed" -eq 0 ] && [ "$total" -gt 0 ]
