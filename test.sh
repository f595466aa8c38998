#!/usr/bin/env bash
# Builds every project and runs the tests under Mono and Xvfb; installs Mono, Xvfb and libgdiplus when missing.
set -euo pipefail
cd "$(dirname "$0")"
if ! command -v mono >/dev/null || ! command -v xvfb-run >/dev/null || ! command -v xauth >/dev/null || [ ! -e /usr/lib/libgdiplus.so ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete xvfb xauth libgdiplus
fi
dotnet build BlockListView.slnx -c Release
packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
status=0
xvfb-run -a mono "$packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe" \
    tests/bin/Release/net48/Veltelio.Postprocessor.Controls.BlockListView.Tests.dll | tee /tmp/blockListView-tests.log || status=$?
sed -n 's/.*Total: \([0-9]*\), Errors: [0-9]*, Failed: \([0-9]*\).*/\1 \2/p' /tmp/blockListView-tests.log \
    | awk '{ print "tests: " $1 - $2 " passed, " $2 " failed" }'
exit $status
