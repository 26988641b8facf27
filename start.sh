#!/usr/bin/env bash
# Starts AutoScrape against the stand-ins of stubs/: builds what changed, starts the stand-ins on
# 127.0.0.1:${STANDIN_PORT:-8300}, writes a settings file that points every host setting at them
# where there is none yet, and runs the program, under Xvfb when there is no display. The
# program's data (settings, listings, log, models.txt) stays in run/ of this checkout, its
# XDG_CONFIG_HOME. The stand-ins stop when the program ends.
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all DOTNET_NOLOGO=1 DOTNET_CLI_TELEMETRY_OPTOUT=1
port="${STANDIN_PORT:-8300}"
origin="http://127.0.0.1:$port"

dotnet build src/AutoScrape.csproj -nologo -v q "-clp:ErrorsOnly;NoSummary"
dotnet build stubs/Stubs.csproj -nologo -v q "-clp:ErrorsOnly;NoSummary"

mono stubs/bin/Debug/net48/StandIns.exe "$port" &
standins=$!
trap 'kill $standins 2>/dev/null' EXIT
for _ in $(seq 50); do
  (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null && break
  sleep 0.2
done

export XDG_CONFIG_HOME="$PWD/run"
settings="$XDG_CONFIG_HOME/Melvalor/settings.json"
if [ ! -f "$settings" ]; then
  mkdir -p "$(dirname "$settings")"
  cat > "$settings" <<JSON
{"facebookUrl":"$origin","listingsUrl":"$origin","priorityUrl":"$origin","modelsUrl":"$origin/classes/Car_Model_List?count=1&limit=10000"}
JSON
fi

program="$PWD/src/bin/Debug/net48/AutoScrape.exe"
cd "$XDG_CONFIG_HOME"
if [ -n "${DISPLAY:-}" ]; then
  mono "$program"
else
  xvfb-run -a -s "-screen 0 1366x768x24" mono "$program"
fi
