#!/usr/bin/env bash
# Installs what is missing, builds every part, lays the run-time data into place and runs the tests.
# The last line it prints is "N passed, N failed".
set -euo pipefail
cd "$(dirname "$0")"
need=""
for p in mono-complete xvfb xauth libgdiplus gcc xdotool; do dpkg -s "$p" >/dev/null 2>&1 || need="$need $p"; done
if [ -n "$need" ]; then
  apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $need >/dev/null
fi
dotnet build DocumentManagement.sln -c Release -nologo -v q -clp:ErrorsOnly
bash install.sh
export MONO_IOMAP=all
# a temp folder of its own, so that the pipes and marker files of concurrent runs do not meet
export TMPDIR=$(mktemp -d)
log=$(mktemp)
# After the last test the runner unloads the test domain; under Mono that can hang on Windows Forms finalizers
# ("Finalization of domain ... timed out"), so once the run has finished the runner gets 60 s to exit.
setsid xvfb-run -a mono ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe \
  out/DocumentManagement.Tests.dll -noshadow -parallel none -verbose > "$log" 2>&1 &
runner=$!
while kill -0 "$runner" 2>/dev/null && ! grep -q '^  Finished:' "$log"; do sleep 1; done
for _ in $(seq 60); do kill -0 "$runner" 2>/dev/null || break; sleep 1; done
kill -- -"$runner" 2>/dev/null || true
grep -v '\[STARTING\]\|\[FINISHED\]' "$log" || true
finished=$(grep -c '\[FINISHED\]' "$log" || true)
failed=$(grep -c '\[FAIL\]' "$log" || true)
skipped=$(grep -c '\[SKIP\]' "$log" || true)
grep -q '^  Finished:' "$log" || failed=$((failed + 1))
echo "$((finished - failed - skipped)) passed, $failed failed"
[ "$failed" -eq 0 ] && [ "$finished" -gt 0 ]
