#!/bin/bash
# Starts the server stand-in with a script (default: its demo script) on a free port, points the
# game's own debug server setting at it in the PlayerPrefs file (keeping its other keys), and runs
# the player stand-in, which reads commands on standard input.
set -e
cd "$(dirname "$0")"
SCRIPT="$(realpath "${1:-stubs/GameServer/demo.json}")"
PORT=$(python3 -c 'import socket; s=socket.socket(); s.bind(("127.0.0.1",0)); print(s.getsockname()[1])')
export UNITY_WEB_ROOT="$PWD/stubs/web"
export UNITY_PLAYERPREFS="${UNITY_PLAYERPREFS:-$PWD/playerprefs.json}"
# Only the debug server keys are set; what the game and the phone's shell saved stays.
python3 - "$UNITY_PLAYERPREFS" "$PORT" <<'EOF'
import json, os, sys
path, port = sys.argv[1], int(sys.argv[2])
prefs = json.load(open(path)) if os.path.exists(path) else {}
prefs.update({"DEBUG": 1, "DEBUG.SERVER": "127.0.0.1", "DEBUG.PORT": port})
json.dump(prefs, open(path, "w"), indent=2, ensure_ascii=False)
EOF
dotnet build -v q -nologo Game.sln >/dev/null
# The server reads pushes from the pipe server.in: echo 'ROUTE {json}' > server.in
rm -f server.in && mkfifo server.in
exec 3<>server.in
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll "$PORT" "$SCRIPT" > server.log 2>&1 <&3 &
SERVER=$!
trap 'kill $SERVER 2>/dev/null; rm -f server.in' EXIT
sleep 1
dotnet stubs/UnityPlayer/bin/Debug/net10.0/UnityPlayer.dll 2> player.log
