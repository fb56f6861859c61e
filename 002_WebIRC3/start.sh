#!/usr/bin/env bash
# Starts WebIRC3: ngircd on 127.0.0.1:$IRC_PORT, fastcgi-mono-server4 for the web root, and nginx on
# 127.0.0.1:$HTTP_PORT in front of it (PING_TIMEOUT: ngircd's PingTimeout and PongTimeout).
# Stays in the foreground; stops what it started when it ends.
set -eu
here=$(cd "$(dirname "$0")" && pwd)
WEBROOT=${WEBROOT:-$here/src/WebIRC3}
HTTP_PORT=${HTTP_PORT:-8080}
IRC_PORT=${IRC_PORT:-6667}
FCGI_PORT=${FCGI_PORT:-9000}
PING_TIMEOUT=${PING_TIMEOUT:-120}
[ -f "$WEBROOT/bin/WebIRC3.dll" ] || dotnet build "$here/src/WebIRC3/WebIRC3.csproj"
RUN=$(mktemp -d)
chmod 777 "$RUN"
for conf in ngircd nginx; do
	sed -e "s|@RUN@|$RUN|g" -e "s|@WEBROOT@|$WEBROOT|g" -e "s|@HTTP_PORT@|$HTTP_PORT|g" \
		-e "s|@IRC_PORT@|$IRC_PORT|g" -e "s|@FCGI_PORT@|$FCGI_PORT|g" \
		-e "s|@PING_TIMEOUT@|$PING_TIMEOUT|g" "$here/$conf.conf" > "$RUN/$conf.conf"
done
pids=()
trap 'kill "${pids[@]}" 2>/dev/null; wait; rm -rf "$RUN"' EXIT
trap 'exit 0' INT TERM
ngircd -n -f "$RUN/ngircd.conf" & pids+=($!)
fastcgi-mono-server4 "/applications=/:$WEBROOT" "/socket=tcp:127.0.0.1:$FCGI_PORT" & pids+=($!)
nginx -c "$RUN/nginx.conf" & pids+=($!)
echo "WebIRC3: http://127.0.0.1:$HTTP_PORT/login1.aspx (IRC server 127.0.0.1:$IRC_PORT)"
wait -n
