#!/usr/bin/env bash
# Builds the stand-ins, the program and the tests, then runs the tests under mono and Xvfb.
set -uo pipefail
cd "$(dirname "$0")"
set -e
make -s -C stubs/native
dotnet build AlviZo.sln -nologo -v q
set +e
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
export LD_LIBRARY_PATH="$PWD/stubs/native${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
# A fresh home keeps the tests' registry (Mono keeps HKCU under ~/.mono) apart from the user's.
HOME=$(mktemp -d) timeout -k 10 1200 xvfb-run -a mono "$packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe" \
    tests/AlviZo.Tests/bin/Debug/net48/AlviZo.Tests.dll -noshadow 2>&1 | tee /tmp/alvizo-tests.out
rc=${PIPESTATUS[0]}
awk '/Total: [0-9]+, Errors/ { gsub(",", ""); total = $3; errors = $5; failed = $7; skipped = $9 }
     END { printf "%d passed, %d failed\n", total - errors - failed - skipped, failed + errors }' /tmp/alvizo-tests.out
exit $rc
