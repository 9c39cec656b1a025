#!/usr/bin/env bash
# Starts the add-in the way it runs on this machine: builds if needed, starts the archive server
# stand-in (stubs/ArchiveServer) with the sample users and messages, then the Outlook stand-in
# (stubs/OutlookHost) that loads the add-in, under xvfb-run (or on $DISPLAY when set).
# The server stops when the Outlook stand-in closes. Port: ARCHIVE_SERVER_PORT (default 8462).
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
port="${ARCHIVE_SERVER_PORT:-8462}"
server=stubs/ArchiveServer/bin/Debug/net48/ArchiveServer.exe
host=stubs/OutlookHost/bin/Debug/net48/OutlookHost.exe

newest_source=$(find zaldatix.RalviRio.Mui RalviRio.OutlookAddin3 stubs -type f \( -name '*.cs' -o -name '*.csproj' -o -name '*.resx' \) \
  -not -path '*/bin/*' -not -path '*/obj/*' -newer "$host" 2>/dev/null | head -1 || true)
if [ ! -f "$server" ] || [ ! -f "$host" ] || [ -n "$newest_source" ]; then
  dotnet build stubs/ArchiveServer/ArchiveServer.csproj -nologo -v q
  dotnet build stubs/OutlookHost/OutlookHost.csproj -nologo -v q
fi

mono "$server" --port "$port" </dev/null &
server_pid=$!
trap 'kill "$server_pid" 2>/dev/null || true' EXIT
echo "Archive server stand-in: http://127.0.0.1:$port/ (users: stubs/ArchiveServer/users.txt)"

if [ -n "${DISPLAY:-}" ]; then
  mono "$host" "$@"
else
  xvfb-run -a -s "-screen 0 1280x800x24" mono "$host" "$@"
fi
