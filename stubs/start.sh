#!/usr/bin/env bash
# Starts the program with the stand-ins: the Graph and sign-in stand-in server on 127.0.0.1, the
# Graph and sign-in settings pointed at it, MONO_IOMAP=all for the program's backslash paths, and
# Xvfb when there is no display. The fake cloud accounts live under $CLOUD_STANDIN_ROOT.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
bin="$here/../src/bin/Debug/net48"
[ -f "$bin/Cloud_Drive_Migrator.exe" ] || dotnet build "$here/../src/Cloud_Drive_Migrator.csproj" -nologo -v q
export CLOUD_STANDIN_ROOT="${CLOUD_STANDIN_ROOT:-$HOME/cloud_standin}"
port="${GRAPH_STANDIN_PORT:-52480}"
export ONEDRIVE_GRAPH_HOST="http://127.0.0.1:$port/" ONEDRIVE_LOGIN_HOST="http://127.0.0.1:$port/"
export MONO_IOMAP=all
mono "$bin/Stubs.exe" serve "$port" &
server=$!
trap 'kill $server 2>/dev/null || true' EXIT
if [ -n "${DISPLAY:-}" ]; then
    mono "$bin/Cloud_Drive_Migrator.exe"
else
    xvfb-run -a -s "-screen 0 1280x900x24" mono "$bin/Cloud_Drive_Migrator.exe"
fi
