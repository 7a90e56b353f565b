#!/usr/bin/env bash
# Serves the example page: builds the control, assembles site/ (example/, the control's client
# files, bin/), then runs fastcgi-mono-server4 and nginx on loopback until Ctrl+C.
# Settings: PORT (nginx, default 8080), FASTCGI_PORT (default 9000).
set -euo pipefail
PATH=$PATH:/usr/sbin
cd "$(dirname "$0")"
root=$(pwd)
port=${PORT:-8080}
fastcgi_port=${FASTCGI_PORT:-9000}
site=$root/site

missing=""
command -v mono >/dev/null 2>&1 || missing="mono-devel libmono-system-web4.0-cil libmono-system-design4.0-cil"
command -v nginx >/dev/null 2>&1 || missing="$missing nginx-light"
command -v fastcgi-mono-server4 >/dev/null 2>&1 || missing="$missing mono-fastcgi-server4"
if [ -n "$missing" ]; then
	apt-get update
	DEBIAN_FRONTEND=noninteractive apt-get install -y $missing
fi

dotnet build QuameNix.WebControls.WebComboBox/QuameNix.WebControls.WebComboBox.csproj

rm -rf "$site"
mkdir -p "$site/bin" "$site/nginx"
cp -r example/. "$site/"
cp -r QuameNix.WebControls.WebComboBox/web/. "$site/"
cp QuameNix.WebControls.WebComboBox/bin/Debug/net48/*.dll "$site/bin/"

cat > "$site/nginx/nginx.conf" <<CONF
daemon off;
user $(id -un) $(id -gn);
pid $site/nginx/nginx.pid;
error_log $site/nginx/error.log;
events { worker_connections 64; }
http {
	include /etc/nginx/mime.types;
	access_log off;
	client_body_temp_path $site/nginx/body;
	fastcgi_temp_path $site/nginx/fastcgi;
	proxy_temp_path $site/nginx/proxy;
	scgi_temp_path $site/nginx/scgi;
	uwsgi_temp_path $site/nginx/uwsgi;
	server {
		listen 127.0.0.1:$port;
		root $site;
		index Default.aspx;
		location ~ \.aspx\$ {
			include /etc/nginx/fastcgi_params;
			fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
			fastcgi_param PATH_INFO "";
			fastcgi_pass 127.0.0.1:$fastcgi_port;
		}
	}
}
CONF

fastcgi-mono-server4 --applications=/:"$site" --socket=tcp:127.0.0.1:"$fastcgi_port" &
fastcgi=$!
nginx -p "$site/nginx" -c "$site/nginx/nginx.conf" &
web=$!
trap 'kill $web $fastcgi 2>/dev/null; wait 2>/dev/null' EXIT INT TERM

echo "WebComboBox example: http://127.0.0.1:$port/Default.aspx (Ctrl+C stops it)"
wait
