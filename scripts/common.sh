# Shared by scripts/test.sh and scripts/start.sh: installs what the site needs, builds it and starts or stops
# PostgreSQL (127.0.0.1:5433), the stand-in server (127.0.0.1:8090), Mono FastCGI (127.0.0.1:9000) and nginx (127.0.0.1:8080).
set -eu
ROOT=$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)
RUN=$ROOT/.run
PIDS=()

install_packages() {
  if ! command -v mcs >/dev/null || ! command -v fastcgi-mono-server4 >/dev/null || ! command -v nginx >/dev/null \
     || ! ls /usr/lib/postgresql/*/bin/initdb >/dev/null 2>&1; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mono-devel mono-fastcgi-server4 nginx-light postgresql >/dev/null
  fi
}

build() {
  for project in Backend.csproj stubs/server/Stubs.csproj "$@"; do
    dotnet build "$ROOT/$project" -nologo -v q -clp:ErrorsOnly
  done
}

as_postgres() {
  if [ "$(id -u)" = 0 ]; then runuser -u postgres -- "$@"; else "$@"; fi
}

start_database() {
  local bin pgdata
  bin=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -n 1)
  mkdir -p "$RUN"
  pgdata=$RUN/pg
  [ "$(id -u)" = 0 ] && chown postgres "$RUN"
  as_postgres test -w "$RUN" || pgdata=/tmp/backend-pg
  rm -rf "$pgdata"
  as_postgres "$bin/initdb" -D "$pgdata" -A trust -U postgres -E UTF8 --locale=C.UTF-8 >/dev/null
  as_postgres "$bin/pg_ctl" -D "$pgdata" -l "$pgdata.log" -w -o "-p 5433 -k /tmp -c listen_addresses=127.0.0.1" start >/dev/null
  STOP_DB="$bin/pg_ctl -D $pgdata -m fast stop"
  psql -q -h 127.0.0.1 -p 5433 -U postgres -c "create database backend"
  psql -q -h 127.0.0.1 -p 5433 -U postgres -d backend -v ON_ERROR_STOP=1 \
    -f "$ROOT/db/schema.sql" -f "$ROOT/stubs/tsql.sql" -f "$ROOT/db/data.sql" >/dev/null
}

start_site() {
  start_database
  dotnet "$ROOT/stubs/server/bin/Debug/net10.0/Stubs.dll" >"$RUN/stubs.log" 2>&1 &
  PIDS+=($!)
  rm -rf "$ROOT/web/UploadFiles" "$ROOT/web/html"
  mkdir -p "$ROOT/web/UploadFiles"
  cp "$ROOT/stubs/server/data/qr.png" "$ROOT/web/UploadFiles/sample.png"
  fastcgi-mono-server4 /applications=/:"$ROOT/web/" /socket=tcp:127.0.0.1:9000 >"$RUN/fastcgi.log" 2>&1 &
  PIDS+=($!)
  sed "s|@ROOT@|$ROOT|g" "$ROOT/scripts/nginx.conf" >"$RUN/nginx.conf"
  nginx -p "$RUN/" -c "$RUN/nginx.conf" &
  PIDS+=($!)
  for _ in $(seq 1 120); do
    if curl -sf -o /dev/null http://127.0.0.1:8080/ && curl -s -o /dev/null http://127.0.0.1:8090/; then return 0; fi
    sleep 1
  done
  echo "the site did not start; see $RUN/*.log" >&2
  return 1
}

stop_site() {
  [ ${#PIDS[@]} -gt 0 ] && kill "${PIDS[@]}" 2>/dev/null || true
  [ -n "${STOP_DB:-}" ] && as_postgres $STOP_DB >/dev/null || true
}
