#!/usr/bin/env bash
# Builds the solution and runs the xunit tests under Mono and Xvfb; the last line reads "N passed, N failed".
set -uo pipefail
cd "$(dirname "$0")"
dotnet build FloodWorkbenchEditor.sln -nologo -v q -clp:ErrorsOnly || { echo "0 passed, 1 failed"; exit 1; }
tests=tests/bin/Debug/net48/FloodWorkbenchEditor.Tests.dll
if [ ! -f "$tests" ]; then
  echo "no tests exist yet"
  exit 0
fi
runner=$(ls "$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')"xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
out=$(mktemp)
MONO_IOMAP=all xvfb-run -a mono "$runner" "$tests" -noshadow -parallel none 2>&1 | tee "$out"
summary=$(grep -E "Total: [0-9]+" "$out" | tail -1)
total=$(sed -E 's/.*Total: ([0-9]+).*/\1/' <<<"$summary")
failed=$(sed -E 's/.*Failed: ([0-9]+).*/\1/' <<<"$summary")
errors=$(sed -E 's/.*Errors: ([0-9]+).*/\1/' <<<"$summary")
skipped=$(sed -E 's/.*Skipped: ([0-9]+).*/\1/' <<<"$summary")
rm -f "$out"
if [ -z "$summary" ]; then echo "0 passed, 1 failed"; exit 1; fi
failed=$((failed + errors))
echo "$((total - failed - skipped)) passed, $failed failed"
[ "$failed" -eq 0 ]
