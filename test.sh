#!/usr/bin/env bash
# Builds the program, the stand-ins and the tests, then runs the tests under Mono (needs db/setup.sh run and a DISPLAY).
set -uo pipefail
cd "$(dirname "$0")"
dotnet build tests/Transmittal.Tests/Transmittal.Tests.csproj -nologo -v q || exit 1
out=tests/Transmittal.Tests/bin/Debug/net48
MONO_IOMAP=all timeout 1800 mono ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe "$out/Transmittal.Tests.dll" -noshadow -xml "$out/results.xml"
rc=$?
python3 - "$out/results.xml" <<'PY'
import sys, xml.etree.ElementTree as E
try: a = E.parse(sys.argv[1]).getroot().find('assembly')
except Exception: a = None
t = int(a.get('total', 0)) if a is not None else 0
f = int(a.get('failed', 0)) + int(a.get('errors', 0)) if a is not None else 0
print(f"{t - f - (int(a.get('skipped', 0)) if a is not None else 0)} passed, {f} failed")
PY
exit $rc
