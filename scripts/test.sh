#!/usr/bin/env bash
# Builds and starts the site (scripts/start.sh), then runs the tests against it under Mono.
set -euo pipefail
cd "$(dirname "$0")/.."
bash scripts/start.sh
dotnet build tests/KRA.Tests/KRA.Tests.csproj -nologo -v q -clp:ErrorsOnly -o tests/KRA.Tests/bin/out
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
set +e
MONO_IOMAP=all mono "$runner" tests/KRA.Tests/bin/out/KRA.Tests.dll -parallel none -noshadow | tee .run/tests.log
rc=${PIPESTATUS[0]}
set -e
total=$(grep -oE 'Total: [0-9]+' .run/tests.log | tail -1 | grep -oE '[0-9]+' || echo 0)
failed=$(grep -oE 'Failed: [0-9]+' .run/tests.log | tail -1 | grep -oE '[0-9]+' || echo 0)
errors=$(grep -oE 'Errors: [0-9]+' .run/tests.log | tail -1 | grep -oE '[0-9]+' || echo 0)
skipped=$(grep -oE 'Skipped: [0-9]+' .run/tests.log | tail -1 | grep -oE '[0-9]+' || echo 0)
echo "$((total - failed - skipped)) passed, $((failed + errors)) failed, $skipped skipped"
exit $rc
