#!/usr/bin/env bash
# The project's commands:
#   ./run.sh test    build everything, start the site and all it needs, run the tests, stop them
#   ./run.sh start   build, then start the site at http://127.0.0.1:8080/ with all it needs, until ./run.sh stop
#   ./run.sh db      start PostgreSQL (db/ loaded) and the SQL Server stand-in, until stopped with ./run.sh stop
#   ./run.sh stop    stop what the other commands started
set -euo pipefail
cd "$(dirname "$0")"
root=$(pwd)
run="$root/.run"
pgbin=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -n 1)
pgport=5433
mkdir -p "$run"

as_postgres() { runuser -u postgres -- "$@"; }

# PostgreSQL in .run/pgdata on 127.0.0.1:5433; db/ is loaded again whenever it changed.
db_start() {
  if [ ! -d "$run/pgdata" ]; then
    install -d -o postgres "$run/pgdata"
    as_postgres "$pgbin/initdb" -D "$run/pgdata" -U postgres -E UTF8 --locale=C.UTF-8 >/dev/null
  fi
  chmod o+x "$run"
  if ! as_postgres "$pgbin/pg_ctl" -D "$run/pgdata" status >/dev/null 2>&1; then
    as_postgres "$pgbin/pg_ctl" -D "$run/pgdata" -l "$run/pgdata/server.log" -w \
      -o "-p $pgport -k /tmp -c listen_addresses=127.0.0.1 -c timezone=America/Bogota" start >/dev/null
  fi
  local sum; sum=$(cat db/*.sql | md5sum | cut -d' ' -f1)
  if [ "$(cat "$run/db.sum" 2>/dev/null)" != "$sum" ]; then
    psql="psql -h 127.0.0.1 -p $pgport -U postgres -v ON_ERROR_STOP=1 -q"
    export PGOPTIONS="-c client_min_messages=warning"
    $psql -d postgres -c "DROP DATABASE IF EXISTS evdato WITH (FORCE)" -c "DROP ROLE IF EXISTS evdato" \
      -c "CREATE ROLE evdato LOGIN PASSWORD 'evdato'" -c "CREATE DATABASE evdato OWNER evdato"
    for f in db/*.sql; do PGPASSWORD=evdato psql -h 127.0.0.1 -p $pgport -U evdato -d evdato -v ON_ERROR_STOP=1 -q -f "$f" >/dev/null; done
    echo "$sum" > "$run/db.sum"
  fi
}

# The SQL Server stand-in on 127.0.0.1:1433 (started again, so that it runs the last build).
sql_start() {
  dotnet build stubs/SqlServer/SqlServer.csproj -v q -nologo >/dev/null
  if [ -f "$run/sqlserver.pid" ]; then
    kill "$(cat "$run/sqlserver.pid")" 2>/dev/null || true
    for _ in $(seq 50); do (exec 3<>/dev/tcp/127.0.0.1/1433) 2>/dev/null || break; sleep 0.1; done
  fi
  nohup dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll > "$run/sqlserver.log" 2>&1 &
  echo $! > "$run/sqlserver.pid"
  for _ in $(seq 50); do (exec 3<>/dev/tcp/127.0.0.1/1433) 2>/dev/null && break; sleep 0.2; done
}

# Stand-ins started beside the site, each a net10.0 program in the site's working directory (.run):
# the report server (Reportes_URL) and the migration web service (ServicioMigracionML.ServicioMigracionML).
stubs_start() {
  mkdir -p "$run/MigracionML"
  for stub in ReportServer ServicioMigracionML; do
    dotnet build "stubs/$stub/$stub.csproj" -v q -nologo >/dev/null
    [ -f "$run/$stub.pid" ] && kill "$(cat "$run/$stub.pid")" 2>/dev/null && sleep 0.3 || true
    (cd "$run" && exec nohup dotnet "$root/stubs/$stub/bin/Debug/net10.0/$stub.dll" > "$run/$stub.log" 2>&1) &
    echo $! > "$run/$stub.pid"
  done
}

# The site: fastcgi-mono-server4 on 127.0.0.1:9000 behind nginx on 127.0.0.1:8080.
site_start() {
  dotnet build 002_EvdaTo/EvdaTo.csproj -v q -nologo >/dev/null
  local web="$root/002_EvdaTo/web"
  # Started again with the SQL Server stand-in: the pooled connections of a running site would point at the old one.
  if [ -f "$run/fastcgi.pid" ]; then
    kill "$(cat "$run/fastcgi.pid")" 2>/dev/null || true
    for _ in $(seq 50); do (exec 3<>/dev/tcp/127.0.0.1/9000) 2>/dev/null || break; sleep 0.1; done
  fi
  (cd "$run" && exec nohup fastcgi-mono-server4 /applications=/:"$web" /socket=tcp:127.0.0.1:9000 > "$run/fastcgi.log" 2>&1) &
  echo $! > "$run/fastcgi.pid"
  mkdir -p "$run/nginx"
  cat > "$run/nginx/nginx.conf" <<CONF
pid $run/nginx/nginx.pid;
error_log $run/nginx/error.log;
events { worker_connections 64; }
http {
  access_log $run/nginx/access.log;
  client_max_body_size 50m;
  client_body_temp_path $run/nginx/body;
  fastcgi_temp_path $run/nginx/fastcgi;
  server {
    listen 127.0.0.1:8080;
    root $web;
    location = / { return 302 /WebDirectorio/default.aspx; }
    location / {
      fastcgi_pass 127.0.0.1:9000;
      fastcgi_read_timeout 600s;
      include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
    }
  }
}
CONF
  [ -f "$run/nginx/nginx.pid" ] && kill "$(cat "$run/nginx/nginx.pid")" 2>/dev/null && sleep 0.5 || true
  nginx -c "$run/nginx/nginx.conf"
  for _ in $(seq 150); do curl -sf -o /dev/null -m 60 http://127.0.0.1:8080/Login.aspx && break; sleep 0.2; done
}

stop() {
  for pid in "$run"/ReportServer.pid "$run"/ServicioMigracionML.pid; do [ -f "$pid" ] && kill "$(cat "$pid")" 2>/dev/null; rm -f "$pid"; done
  [ -f "$run/nginx/nginx.pid" ] && kill "$(cat "$run/nginx/nginx.pid")" 2>/dev/null || true
  [ -f "$run/fastcgi.pid" ] && kill "$(cat "$run/fastcgi.pid")" 2>/dev/null || true
  rm -f "$run/fastcgi.pid"
  [ -f "$run/sqlserver.pid" ] && kill "$(cat "$run/sqlserver.pid")" 2>/dev/null || true
  rm -f "$run/sqlserver.pid"
  [ -d "$run/pgdata" ] && as_postgres "$pgbin/pg_ctl" -D "$run/pgdata" -m fast stop >/dev/null 2>&1 || true
}

case "${1:-}" in
  test)
    trap stop EXIT
    db_start; sql_start; stubs_start; site_start
    dotnet test EvdaTo.slnx
    ;;
  start)
    db_start; sql_start; stubs_start; site_start
    echo "Site at http://127.0.0.1:8080/ (./run.sh stop to stop)"
    ;;
  db)
    db_start; sql_start
    echo "PostgreSQL on 127.0.0.1:$pgport, SQL Server stand-in on 127.0.0.1:1433 (./run.sh stop to stop)"
    ;;
  stop)
    stop ;;
  *)
    echo "usage: $0 test|start|db|stop" >&2; exit 2 ;;
esac
