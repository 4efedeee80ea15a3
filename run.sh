#!/usr/bin/env bash
# Starts the app on the phone stand-in, against the backend stand-in (started here unless one
# already listens on the port). The phone prints each screen as text and reads commands from
# standard input, one a line: tap N, type N text, enter N, pick N index, back, next, yes, no, quit.
# The phone's settings (onboarding done, tokens, hints, language) are kept in SOLVAVAN_SETTINGS_FILE
# across runs; the backend keeps its accounts only while it runs. "./run.sh --fresh" forgets them.
set -euo pipefail
cd "$(dirname "$0")"
port="${SOLVAVAN_PORT:-5080}"
export SOLVAVAN_API_URI="http://127.0.0.1:$port/"
export SOLVAVAN_SETTINGS_FILE="${SOLVAVAN_SETTINGS_FILE:-${TMPDIR:-/tmp}/solvavan-phone-settings.json}"
[ "${1:-}" = "--fresh" ] && rm -f "$SOLVAVAN_SETTINGS_FILE"
listening() { (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; }

dotnet build stubs/PhoneHost -nologo -v q -clp:ErrorsOnly >&2
if ! listening; then
  dotnet build stubs/ApiServer -nologo -v q -clp:ErrorsOnly >&2
  dotnet stubs/ApiServer/bin/Debug/net10.0/ApiServer.dll --urls "http://127.0.0.1:$port" --Logging:LogLevel:Default=Warning >&2 &
  server=$!
  trap 'kill $server 2>/dev/null' EXIT
  until listening; do sleep 0.2; done
fi
dotnet stubs/PhoneHost/bin/Debug/net10.0/PhoneHost.dll
