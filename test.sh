#!/usr/bin/env bash
# Builds every part and runs the tests under Mono; the last line is "N passed, N failed".
set -uo pipefail
cd "$(dirname "$0")"
dotnet build Prop.slnx -nologo -v q -clp:ErrorsOnly || exit 1
# the site and its database, made anew from the schema file, for the tests that go through HTTP
PROP_FRESH_DB=1 ./start.sh up || exit 1
trap './start.sh stop' EXIT
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
# xunit runs the tests in its own AppDomain under Mono, so the runner takes the tests' config (database settings)
cp "${packages}"xunit.runner.console/2.9.3/tools/net48/{xunit.console.exe,xunit.runner.utility.net452.dll,xunit.runner.reporters.net452.dll} tests/bin/
cp tests/bin/Tests.dll.config tests/bin/xunit.console.exe.config
# Tests that make an HttpContext by hand run in a second process: once one exists, Mono reads every
# setting from the web configuration, which a test process has not got. Those that also reach the database
# in process (HandMadeEF) run in a third, where EF reads its settings before any HttpContext exists.
log=$(mktemp)
code=0
for filter in "-notrait HttpContext=HandMade -notrait HttpContext=HandMadeEF" "-trait HttpContext=HandMade" "-trait HttpContext=HandMadeEF"; do
  mono tests/bin/xunit.console.exe tests/bin/Tests.dll -noshadow $filter 2>&1 | tee -a "$log"
  [ "${PIPESTATUS[0]}" -eq 0 ] || code=1
done
sum() { grep -E "Total: [0-9]+" "$log" | sed -n "s/.*$1: \([0-9]*\).*/\1/p" | awk '{ n += $1 } END { print n + 0 }'; }
total=$(sum Total); failed=$(( $(sum Failed) + $(sum Errors) )); skipped=$(sum Skipped)
rm -f "$log"
echo "$(( ${total:-0} - failed - ${skipped:-0} )) passed, $failed failed"
[ "$code" -eq 0 ] && [ "${total:-0}" -gt 0 ]
