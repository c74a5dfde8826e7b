#!/usr/bin/env bash
# Builds every part and runs the tests under Mono; the last line is "N passed, N failed".
set -uo pipefail
cd "$(dirname "$0")"
dotnet build Prop.slnx -nologo -v q -clp:ErrorsOnly || exit 1
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
log=$(mktemp)
mono "${packages}xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/bin/Tests.dll -noshadow -noappdomain 2>&1 | tee "$log"
code=${PIPESTATUS[0]}
summary=$(grep -E "Total: [0-9]+" "$log" | tail -1)
num() { echo "$summary" | sed -n "s/.*$1: \([0-9]*\).*/\1/p"; }
total=$(num Total); failed=$(num Failed); errors=$(num Errors); skipped=$(num Skipped)
rm -f "$log"
failed=$(( ${failed:-0} + ${errors:-0} ))
echo "$(( ${total:-0} - failed - ${skipped:-0} )) passed, $failed failed"
[ "$code" -eq 0 ] && [ "${total:-0}" -gt 0 ]
