#!/bin/bash
# Builds the program and its tests, prepares a fresh test database, runs the tests under Xvfb.
# The last line printed is "N passed, N failed".
set -e
cd "$(dirname "$0")/.."
export MONO_IOMAP=all
DB=${TEST_DB:-enterprise_test}
scripts/setup-db.sh "$DB" --fresh
mkdir -p out
dotnet build tests/Enterprise.Tests/Enterprise.Tests.csproj -nologo -v q >out/build.log 2>&1 || { grep -E " error " out/build.log | sort -u; exit 1; }
sed -i "s/Database=[A-Za-z0-9_]*/Database=$DB/" tests/Enterprise.Tests/bin/Debug/net48/Enterprise.Tests.dll.config
RUNNER=$(ls -d ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net472)/xunit.console.exe
set +e
xvfb-run -a mono "$RUNNER" tests/Enterprise.Tests/bin/Debug/net48/Enterprise.Tests.dll -noshadow -parallel none -xml out/tests.xml "$@" | tee out/tests.log
python3 - <<'PY'
import xml.etree.ElementTree as ET, sys
r = ET.parse("out/tests.xml").getroot().find("assembly")
total, failed, skipped = int(r.get("total")), int(r.get("failed")) + int(r.get("errors")), int(r.get("skipped"))
print(f"{total - failed - skipped} passed, {failed} failed" + (f", {skipped} skipped" if skipped else ""))
sys.exit(1 if failed or total == 0 else 0)
PY
