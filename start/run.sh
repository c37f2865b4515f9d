#!/usr/bin/env bash
# The start: the game's server stand-in on 127.0.0.1:8085 (levels from Assets) beside the game,
# which then reads typed commands from standard input.
cd "$(dirname "$0")/.." || exit 1
dotnet build stubs/StudioServer/StudioServer.csproj -o bin/server >/dev/null || exit 1
dotnet build Game.csproj >/dev/null || exit 1
dotnet bin/server/StudioServer.dll "${PORT:-8085}" Assets/Resources/Levels >/dev/null &
server=$!
trap 'kill $server' EXIT
sleep 1
WWW_HOST="http://127.0.0.1:${PORT:-8085}" dotnet bin/Debug/net10.0/Game.dll
