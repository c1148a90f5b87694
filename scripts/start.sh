#!/usr/bin/env bash
# Builds the site, sets up the database afresh (emptying the draft folders) and serves the site
# on 127.0.0.1:${KRA_PORT:-8080}:
# PostgreSQL, fastcgi-mono-server4 (Mono's ASP.NET) and nginx in front of it.
set -euo pipefail
cd "$(dirname "$0")/.."
top=$(pwd)
port=${KRA_PORT:-8080}
run=$top/.run
mkdir -p "$run"

dotnet build KRA.csproj -nologo -v q -clp:ErrorsOnly

pg_ctlcluster 15 main start 2>/dev/null || true
bash scripts/db.sh
# The drafts, client lists and export files belong to the database just made afresh; the seeded
# client's document images (db/documents) are copied where a copy into an application takes them from.
find site/KRA/KRADoc site/KRA/ExportFiles/NEWKRA site/Documents -mindepth 1 ! -name .gitkeep -delete
cp -r db/documents/. site/Documents/

# Stop what an earlier start left running.
[ -f "$run/nginx.pid" ] && kill "$(cat "$run/nginx.pid")" 2>/dev/null || true
[ -f "$run/fastcgi.pid" ] && kill "$(cat "$run/fastcgi.pid")" 2>/dev/null || true
sleep 1

MONO_IOMAP=all nohup fastcgi-mono-server4 /applications=/:"$top/site" \
  /socket=tcp:127.0.0.1:9000 /printlog=True > "$run/fastcgi.log" 2>&1 &
echo $! > "$run/fastcgi.pid"

cat > "$run/nginx.conf" <<CONF
worker_processes 1;
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events { worker_connections 64; }
http {
  access_log off;
  client_max_body_size 20m;
  server {
    listen 127.0.0.1:$port;
    root $top/site;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
      fastcgi_index Default.aspx;
      fastcgi_read_timeout 300;
      fastcgi_pass 127.0.0.1:9000;
    }
  }
}
CONF
nginx -c "$run/nginx.conf" -p "$run"

# The first request compiles the site; wait until the sign-in page answers.
for i in $(seq 1 90); do
  if curl -sf -o /dev/null "http://127.0.0.1:$port/SignIn/Login.aspx"; then break; fi
  sleep 2
done
echo "KRA site: sign in at http://127.0.0.1:$port/SignIn/Login.aspx"
