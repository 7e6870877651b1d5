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
# The first commit's MSTest tests (SolpayTestUni), run by MSTest's own runner; their run's parameters point them at the SolPay stand-in.
BIN=tests/Enterprise.Tests/bin/Debug/net48
PORT=$(python3 -c 'import socket; s = socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')
mono $BIN/SolPay.exe --port $PORT >out/solpay.log 2>&1 & SOLPAY=$!
for i in $(seq 100); do grep -q listening out/solpay.log && break; sleep 0.2; done
cat >out/solpay.runsettings <<EOF
<RunSettings><TestRunParameters><Parameter name="SolPayHost" value="http://127.0.0.1:$PORT/" /><Parameter name="SolPayAffiliate" value="MAGASIN01" />
<Parameter name="SolPayLogin" value="caisse" /><Parameter name="SolPayPassword" value="solpay" /></TestRunParameters></RunSettings>
EOF
rm -f out/mstest*.trx
VSTEST=$(ls -d ~/.nuget/packages/microsoft.testplatform/16.0.1/tools/net451/Common7/IDE/Extensions/TestPlatform)/vstest.console.exe
mono "$VSTEST" $BIN/Enterprise.exe /Settings:out/solpay.runsettings "/logger:trx;LogFileName=mstest.trx" /ResultsDirectory:out | tee -a out/tests.log
kill $SOLPAY
python3 - <<'PY'
import xml.etree.ElementTree as ET, sys, glob
r = ET.parse("out/tests.xml").getroot().find("assembly")
total, failed, skipped = int(r.get("total")), int(r.get("failed")) + int(r.get("errors")), int(r.get("skipped"))
try:
    c = ET.parse(glob.glob("out/mstest*.trx")[0]).getroot().find(".//{http://microsoft.com/schemas/VisualStudio/TeamTest/2010}Counters")
    total, failed = total + int(c.get("total")), failed + int(c.get("total")) - int(c.get("passed"))
except (IndexError, ET.ParseError):
    total, failed = total + 1, failed + 1
print(f"{total - failed - skipped} passed, {failed} failed" + (f", {skipped} skipped" if skipped else ""))
sys.exit(1 if failed or total == 0 else 0)
PY
