#!/usr/bin/env bash
# Builds and starts the site on this machine: the mail sink, fastcgi-mono-server4 and nginx on
# 127.0.0.1, serving a runtime copy of the web root (the tracked Data files stay as shipped) with
# the stand-ins of stubs/. Ctrl-C stops everything.
set -e
cd "$(dirname "$0")"
ROOT=$PWD
# Ports and the runtime folder, set here only (the tests choose their own through these variables).
PORT=${DOCROUTER_PORT:-8080}
SMTP_PORT=${DOCROUTER_SMTP_PORT:-2525}
POOL_PORT=${DOCROUTER_POOL_PORT:-8086}
FASTCGI_PORT=${DOCROUTER_FASTCGI_PORT:-9090}
RUN=${DOCROUTER_RUN:-/tmp/documentrouter}

[ -n "$DOCROUTER_NO_BUILD" ] || ./build.sh

pids=()
stop() { kill "${pids[@]}" 2>/dev/null; wait 2>/dev/null; }
trap stop EXIT
trap 'exit 0' INT TERM

rm -rf "$RUN"
mkdir -p "$RUN/site/bin" "$RUN/AlchemyWeb/bin" "$RUN/mail/tmp" "$RUN/mail/new" "$RUN/mail/cur" "$RUN/eventlog" "$RUN/logs"
# The site: the web root without its sources, the assemblies, and the stand-ins in place of what
# these machines lack (the archive engine stand-in replaces the interop build).
cp -r DocumentRouter/src/. "$RUN/site/"
find "$RUN/site" -name '*.cs' -delete
cp DocumentRouter/bin/Debug/net48/*.dll stubs/SignIn/bin/Debug/net48/SignIn.dll "$RUN/site/bin/"
cp stubs/AltaLix/bin/Debug/net48/Interop.AltaLix.dll "$RUN/site/bin/"
cp stubs/AlchemyWeb/*.aspx stubs/AlchemyWeb/web.config "$RUN/AlchemyWeb/"
cp stubs/AltaLix/bin/Debug/net48/Interop.AltaLix.dll stubs/SignIn/bin/Debug/net48/SignIn.dll "$RUN/AlchemyWeb/bin/"
cp -r stubs/AlchemyServer "$RUN/server"
sed -i "s/localhost:8080/localhost:$PORT/g; s|/tmp/documentrouter/export|$RUN/export|" "$RUN/site/Data/auSettings.xml"
sed -i "s/port=\"2525\"/port=\"$SMTP_PORT\"/" "$RUN/site/web.config"
sed -i "s/localhost:8086/localhost:$POOL_PORT/" "$RUN/site/Data/RemotingClient.exe.Config"

export ALCHEMY_SERVER="$RUN/server"
export SIGNIN_USERS="$ROOT/stubs/SignIn/users.txt"
export MONO_IOMAP=all
export MONO_EVENTLOG_TYPE="local:$RUN/eventlog"

# The key file of the encryption that the site and the pool service share: Encryption reads
# Environment.SystemDirectory + "/AuWSes.blb", and SystemDirectory is empty under Mono.
[ -f /AuWSes.blb ] || head -c 64 /dev/urandom > /AuWSes.blb

# The pool service stand-in answers which archives each user may use.
mono stubs/PoolManager/Host/bin/Debug/net48/PoolManagerHost.exe "$POOL_PORT" > "$RUN/logs/pool.log" 2>&1 &
pids+=($!)

# The mail sink keeps each mail it receives as a file in $RUN/mail (a Maildir).
/usr/bin/python3 -m aiosmtpd -n -l "127.0.0.1:$SMTP_PORT" -c aiosmtpd.handlers.Mailbox "$RUN/mail" > "$RUN/logs/mail.log" 2>&1 &
pids+=($!)

fastcgi-mono-server4 --applications="/:$RUN/site,/AlchemyWeb:$RUN/AlchemyWeb" \
  --socket="tcp:127.0.0.1:$FASTCGI_PORT" > "$RUN/logs/fastcgi.log" 2>&1 &
pids+=($!)

cat > "$RUN/nginx.conf" <<CONF
daemon off;
pid $RUN/nginx.pid;
error_log $RUN/logs/nginx-error.log;
events {}
http {
  access_log $RUN/logs/nginx-access.log;
  client_body_temp_path $RUN/logs;
  fastcgi_temp_path $RUN/logs;
  client_max_body_size 50m;
  server {
    listen 127.0.0.1:$PORT;
    root $RUN/site;
    location = / { return 302 /DocumentRouter/Default.aspx; }
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
      fastcgi_pass 127.0.0.1:$FASTCGI_PORT;
    }
  }
}
CONF
nginx -c "$RUN/nginx.conf" -p "$RUN" &
pids+=($!)

echo "DocumentRouter: http://localhost:$PORT/DocumentRouter/Default.aspx"
echo "Sample users (user / password): DOCROUTER\\beheer / beheer (administrator), DOCROUTER\\jan / jan, DOCROUTER\\marie / marie, DOCROUTER\\gast / gast"
echo "Mail arrives in $RUN/mail; logs are in $RUN/logs. Ctrl-C stops."
wait
