#!/usr/bin/env bash
# Starts JalleVio on this machine: the SQL Server stand-in (stubs/SqlServer), the CEP stand-in (stubs/WebCEP, addresses from $run/ceps.tsv), an SMTP server (Debian's aiosmtpd,
# mail kept in $run/mail), the insurers' services and FIPE (stubs/Seguradoras, stubs/Fipe: files in $run/seguradoras,
# $run/fipe.tsv), fastcgi-mono-server4 for the site and nginx in front of it; prints the URL.
# Settings (environment): JALLEVIO_PORT (HTTP port, 8080), JALLEVIO_FRESH=1 (a fresh database from db/),
# JALLEVIO_SITE (site folder, JalleVio/), JALLEVIO_RUN (pids, logs, database: run/). scripts/stop.sh stops it.
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
site=${JALLEVIO_SITE:-$root/JalleVio}
run=${JALLEVIO_RUN:-$root/run}
port=${JALLEVIO_PORT:-8080}
mkdir -p "$run/nginx" "$site/temp"; rm -rf "$run/mail"
export MONO_IOMAP=all
# meuprovedorRole names the server db-server.example\WB: point that name at this machine.
grep -q "db-server.example" /etc/hosts || echo "127.0.0.1 db-server.example" >> /etc/hosts
sql=$root/stubs/SqlServer/bin/Debug/SqlServerStandIn.dll
[ -f "$sql" ] || dotnet build "$root/stubs/SqlServer/SqlServer.csproj" -v q -nologo >/dev/null
# One stand-in at a time owns 127.0.0.1:1433 and the SSRP port: wait for the machine-wide lock, then hold it while it runs.
( flock 9; exec dotnet "$sql" --db "$run/jallevio.db" ${JALLEVIO_FRESH:+--fresh} ) 9>/tmp/jallevio-sqlserver.lock >"$run/sql.log" 2>&1 &
echo $! >"$run/sql.pid"
/usr/bin/python3 "$root/stubs/WebCEP/webcep.py" $((port + 2)) "$run/ceps.tsv" >"$run/cep.log" 2>&1 & echo $! >"$run/cep.pid"
# The insurers' services have fixed https names (stubs/Seguradoras): point them here, with a certificate that only
# this site's own Mono certificate store ($run/config) trusts.
grep -q "api-sulamericaauto.sensedia.com" /etc/hosts || echo "127.0.0.1 api-sulamericaauto.sensedia.com" >> /etc/hosts
openssl req -x509 -newkey rsa:2048 -nodes -days 30 -subj "/CN=localhost" -addext "subjectAltName=DNS:api-sulamericaauto.sensedia.com,DNS:localhost" \
  -keyout "$run/certificado.key" -out "$run/certificado.pem" 2>/dev/null
XDG_CONFIG_HOME="$run/config" cert-sync --quiet --user "$run/certificado.pem" >/dev/null
XDG_CONFIG_HOME="$run/config" fastcgi-mono-server4 --applications=/:"$site" --socket=tcp:127.0.0.1:$((port + 1)) >"$run/fastcgi.log" 2>&1 & echo $! >"$run/fastcgi.pid"
cat >"$run/nginx.conf" <<CONF
worker_processes 1; pid $run/nginx.pid; error_log $run/nginx.log;
events { worker_connections 256; }
http {
  access_log off; client_max_body_size 100m; client_body_temp_path $run/nginx;
  # Mono's HttpResponse names no charset in Content-Type (ASP.NET on IIS says utf-8): pages are UTF-8.
  charset utf-8;
  fastcgi_temp_path $run/nginx; proxy_temp_path $run/nginx; uwsgi_temp_path $run/nginx; scgi_temp_path $run/nginx;
  server {
    listen 127.0.0.1:$port; root $site;
    location / {
      index Default.aspx; fastcgi_pass 127.0.0.1:$((port + 1)); include /etc/nginx/fastcgi_params; fastcgi_read_timeout 600;
      fastcgi_param PATH_INFO ""; fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
    }
  }
}
CONF
nginx -c "$run/nginx.conf"
for i in $(seq 1 3000); do grep -q ready "$run/sql.log" && break; kill -0 "$(cat "$run/sql.pid")" 2>/dev/null || break; sleep 0.2; done
grep -q ready "$run/sql.log" || { kill "$(cat "$run/sql.pid")" 2>/dev/null; echo "the SQL Server stand-in did not start: $run/sql.log" >&2; exit 1; }
# Fixed ports of this machine (443, 8088, 8087, 8089, 8090), taken once this run holds the database's lock: the insurers'
# services, FIPE, TWW SMS, SMTP (587, STARTTLS), the download site (files in $run/downloads), the new JalleVio's sign-in API.
/usr/bin/python3 "$root/stubs/Seguradoras/seguradoras.py" "$run/seguradoras" "$run/certificado.pem" "$run/certificado.key" >"$run/seguradoras.log" 2>&1 & echo $! >"$run/seguradoras.pid"
/usr/bin/python3 "$root/stubs/Fipe/fipe.py" 8088 "$run/fipe.tsv" >"$run/fipe.log" 2>&1 & echo $! >"$run/fipe.pid"
/usr/bin/python3 "$root/stubs/SmsTWW/tww.py" 8087 "$run/sms.txt" 100 >"$run/sms.log" 2>&1 & echo $! >"$run/sms.pid"
/usr/bin/python3 "$root/stubs/Smtp/smtp.py" 587 "$run/mail" "$run/certificado.pem" "$run/certificado.key" >"$run/smtp.log" 2>&1 & echo $! >"$run/smtp.pid"
/usr/bin/python3 "$root/stubs/NovoJalleVio/jwt.py" 8090 >"$run/jwt.log" 2>&1 & echo $! >"$run/jwt.pid"
mkdir -p "$run/downloads"
/usr/bin/python3 "$root/stubs/Downloads/downloads.py" "$run/downloads" 8089 >"$run/downloads.log" 2>&1 & echo $! >"$run/downloads.pid"
for i in $(seq 1 150); do (exec 3<>"/dev/tcp/127.0.0.1/$((port + 1))") 2>/dev/null && break; sleep 0.2; done
echo "JalleVio: http://127.0.0.1:$port/Login.aspx"
