#!/usr/bin/env bash
# Starts the backend stand-in in the background, then the app on the console phone.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build AlleLin.sln -v q -nologo
dotnet stubs/Backend/bin/Debug/net10.0/Backend.dll > backend.log 2>&1 &
BACKEND=$!
trap 'kill $BACKEND 2>/dev/null' EXIT
sleep 2
dotnet host/bin/Debug/net10.0/AlleLin.Host.dll
