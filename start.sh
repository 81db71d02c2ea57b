#!/usr/bin/env bash
# Starts the program: ./start.sh opens the transmittal window, ./start.sh submittal the submittal window.
# Builds it if needed; under Xvfb when there is no display. The database must be set up first (db/setup.sh).
set -euo pipefail
cd "$(dirname "$0")"
exe=src/bin/Debug/net48/Transmittal.exe
[ -f "$exe" ] || dotnet build src/Transmittal.csproj -nologo -v q
export MONO_IOMAP=all
if [ -z "${DISPLAY:-}" ]; then exec xvfb-run -a -s "-screen 0 1600x1000x24" mono "$exe" "$@"; else exec mono "$exe" "$@"; fi
