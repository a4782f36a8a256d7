#!/usr/bin/env bash
# Sign-in stand-in: writes the credential cache a finished sign-in leaves for a drive id, e.g.
#   stubs/signin.sh SGDS alice@corp.example   (S/D = source/destination, GD/OD/DB, S/A = single/admin)
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
bin="$here/../src/bin/Debug/net48"
[ -f "$bin/Stubs.exe" ] || dotnet build "$here/../src/Cloud_Drive_Migrator.csproj" -nologo -v q
export CLOUD_STANDIN_ROOT="${CLOUD_STANDIN_ROOT:-$HOME/cloud_standin}"
exec mono "$bin/Stubs.exe" signin "$1" "$2"
