#!/usr/bin/env bash
# Stops what scripts/start.sh started (same JALLEVIO_RUN).
root=$(cd "$(dirname "$0")/.." && pwd)
run=${JALLEVIO_RUN:-$root/run}
for p in nginx fastcgi smtp cep seguradoras fipe sms downloads jwt sql; do
  [ -f "$run/$p.pid" ] && kill "$(cat "$run/$p.pid")" 2>/dev/null
  rm -f "$run/$p.pid"
done
exit 0
