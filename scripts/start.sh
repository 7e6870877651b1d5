#!/bin/bash
# Builds and starts the program on the database of App.config (under Xvfb when there is no display).
# Arguments are handed to the program.
set -e
cd "$(dirname "$0")/.."
export MONO_IOMAP=all
scripts/setup-db.sh enterprise
dotnet build Enterprise.csproj -nologo -v q >/dev/null
if [ -z "$DISPLAY" ]; then XVFB="xvfb-run -a"; fi
exec $XVFB mono bin/Debug/net48/Enterprise.exe "$@"
