#!/usr/bin/env bash
# Builds the program, the stand-ins and the tests, then runs every test under Mono.
# Chromium needs a display: run it as `xvfb-run -a ./test.sh` where there is none.
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all DOTNET_NOLOGO=1 DOTNET_CLI_TELEMETRY_OPTOUT=1
dotnet build tests/AutoScrape.Tests.csproj -nologo -v q "-clp:ErrorsOnly;NoSummary"
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe"
set +e
mono "$runner" tests/bin/Debug/net48/AutoScrape.Tests.dll -noshadow -parallel none | tee test-output.log | grep -v '^20[0-9][0-9]-'
rc=${PIPESTATUS[0]}
set -e
summary=$(grep -o 'Total: [0-9]*, Errors: [0-9]*, Failed: [0-9]*, Skipped: [0-9]*' test-output.log | tail -1)
read -r total errors failed skipped <<< "$(echo "$summary" | tr -dc '0-9 ' | tr -s ' ')"
echo "$((total - errors - failed - skipped)) passed, $((errors + failed)) failed, ${skipped} skipped"
exit "$rc"
