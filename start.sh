#!/usr/bin/env bash
# Starts the program on 127.0.0.1: the private PostgreSQL cluster (created, with the schema loaded, on first
# run), fastcgi-mono-server4 with 007_Prop as the site root, and nginx in front of it.
#   ./start.sh          start, print the address, stop everything on Ctrl-C
#   ./start.sh up       start in the background and return once the site answers
#   ./start.sh stop     stop what "up" started
# PROP_FRESH_DB=1 recreates the database from the schema file (the tests use it).
set -euo pipefail
cd "$(dirname "$0")"
root=$(pwd)
run="$root/.run"; data="$root/.pgdata"; pgbin=/usr/lib/postgresql/15/bin
pgport=55432; webport=${PROP_PORT:-8087}; fcgiport=9087
site="$root/007_Prop"; schema="$site/App_Data/schema.sql"
as_pg() { if [ "$(id -u)" = 0 ]; then su postgres -s /bin/bash -c "cd /; $*"; else bash -c "$*"; fi; }
# the cluster runs as user postgres: where it can't reach this folder, its data goes under /tmp
as_pg "test -x '$root'" 2>/dev/null || data="/tmp/prop-pgdata-$(echo "$root" | md5sum | cut -c1-12)"

stop() {
  [ -f "$run/smtp.pid" ] && kill "$(cat "$run/smtp.pid")" 2>/dev/null || true
  [ -f "$run/nginx.pid" ] && kill "$(cat "$run/nginx.pid")" 2>/dev/null || true
  [ -f "$run/fastcgi.pid" ] && kill "$(cat "$run/fastcgi.pid")" 2>/dev/null || true
  rm -f "$run/nginx.pid" "$run/fastcgi.pid" "$run/smtp.pid"
  [ -f "$data/postmaster.pid" ] && as_pg "$pgbin/pg_ctl -D '$data' -m fast -w stop" >/dev/null 2>&1 || true
}
if [ "${1:-}" = stop ]; then stop; exit 0; fi

mkdir -p "$run"
url="http://127.0.0.1:$webport"
if [ -f "$run/nginx.pid" ] && kill -0 "$(cat "$run/nginx.pid")" 2>/dev/null; then echo "Prop is already up at $url"; exit 0; fi
[ -f "$site/bin/007_Prop.dll" ] && [ -f stubs/SmtpStub/bin/SmtpStub.exe ] || dotnet build Prop.slnx -nologo -v q -clp:ErrorsOnly

# PostgreSQL
if [ ! -f "$data/PG_VERSION" ]; then
  mkdir -p "$data"; [ "$(id -u)" = 0 ] && chown postgres "$data"
  as_pg "$pgbin/initdb -D '$data' -U postgres --auth=trust -E UTF8" >/dev/null
fi
if ! as_pg "$pgbin/pg_ctl -D '$data' status" >/dev/null 2>&1; then
  as_pg "$pgbin/pg_ctl -D '$data' -l '$data/server.log' -w -o \"-p $pgport -k '$data' -c listen_addresses=127.0.0.1\" start" >/dev/null
fi
psql="psql -h 127.0.0.1 -p $pgport -U postgres -v ON_ERROR_STOP=1 -q"
if [ "${PROP_FRESH_DB:-}" = 1 ]; then $psql -d postgres -c "DROP DATABASE IF EXISTS prop WITH (FORCE)"; fi
if ! $psql -d postgres -tAc "SELECT 1 FROM pg_database WHERE datname='prop'" | grep -q 1; then
  $psql -d postgres -c "CREATE DATABASE prop"
  $psql -d prop -f "$schema" >/dev/null
fi

# SMTP stand-in for api/Send (stubs/SmtpStub): keeps each message as a JSON file in .run/mail
mkdir -p "$run/mail"
nohup mono "$root/stubs/SmtpStub/bin/SmtpStub.exe" 2525 "$run/mail" > "$run/smtp.log" 2>&1 < /dev/null &
echo $! > "$run/smtp.pid"

# fastcgi-mono-server4 and nginx
export MONO_IOMAP=all
fastcgi-mono-server4 /applications=/:"$site" /socket=tcp:127.0.0.1:$fcgiport /loglevels=Error /printlog=true > "$run/fastcgi.log" 2>&1 &
echo $! > "$run/fastcgi.pid"
# nginx's workers keep large request bodies in .run: run them as this user, who can reach it
cat > "$run/nginx.conf" <<CONF
user $(id -un) $(id -gn);
worker_processes 1;
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events { worker_connections 64; }
http {
  access_log $run/nginx-access.log;
  client_body_temp_path $run/body; fastcgi_temp_path $run/fastcgi; proxy_temp_path $run/proxy;
  uwsgi_temp_path $run/uwsgi; scgi_temp_path $run/scgi;
  client_max_body_size 20m;
  server {
    listen 127.0.0.1:$webport;
    root $site;
    location / {
      fastcgi_pass 127.0.0.1:$fcgiport;
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
    }
  }
}
CONF
nginx -c "$run/nginx.conf"

for i in $(seq 1 120); do
  code=$(curl -s -o /dev/null -w '%{http_code}' "$url/api/Sample3/1" || true)
  [ "$code" = 200 ] && break
  sleep 1
done
if [ "$code" != 200 ]; then echo "the site did not answer (see $run/fastcgi.log)" >&2; stop; exit 1; fi
echo "Prop is up at $url"
[ "${1:-}" = up ] && exit 0
trap 'stop; exit 0' INT TERM
wait
