#!/bin/sh
# Stand-in for the broker's data server (contract master download). Builds, in a temp folder,
# api/v1/contract/{EXCH}: a zip holding {EXCH}scrip.csv made from {EXCH}.csv beside this
# script, and serves that folder on 127.0.0.1. client.ini DATA_SERVER: http://127.0.0.1:PORT/
# usage: sh stubs/DataServer/serve.sh [port]   (port 18765 by default)
set -e
here=$(cd "$(dirname "$0")" && pwd)
root=$(mktemp -d)
mkdir -p "$root/api/v1/contract"
cd "$root"
for csv in "$here"/*.csv; do
    exch=$(basename "$csv" .csv)
    cp "$csv" "${exch}scrip.csv"
    python3 -m zipfile -c "api/v1/contract/$exch" "${exch}scrip.csv"
    rm "${exch}scrip.csv"
done
exec python3 -m http.server "${1:-18765}" --bind 127.0.0.1
