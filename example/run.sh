#!/usr/bin/env bash
# 示例的启动脚本：构建NorleRen，把NorleRen.dll复制到example/bin/，
# 再以Mono的ASP.NET宿主（fastcgi-mono-server4，前置nginx）在 http://127.0.0.1:${PORT:-8080}/ 运行示例页面。
# 需要Debian包：mono-complete、mono-fastcgi-server4、nginx-light。Ctrl+C结束两者。
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
port=${PORT:-8080}
fastcgi=${FASTCGI_PORT:-9000}
dotnet build "$here/../src" -o "$here/bin"

run=$(mktemp -d)
chmod 755 "$run"
cat > "$run/nginx.conf" <<CONF
daemon off;
pid $run/nginx.pid;
error_log $run/error.log;
events {}
http {
    access_log off;
    client_body_temp_path $run/body;
    fastcgi_temp_path $run/fastcgi;
    client_max_body_size 8m;
    server {
        listen 127.0.0.1:$port;
        root $here;
        location / {
            fastcgi_pass 127.0.0.1:$fastcgi;
            fastcgi_index Default.aspx;
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        }
    }
}
CONF

trap 'kill $(jobs -p) 2>/dev/null; wait; rm -rf "$run"' EXIT
fastcgi-mono-server4 /applications=/:"$here"/ /socket=tcp:127.0.0.1:$fastcgi &
nginx -c "$run/nginx.conf" &
echo "NorleRen example: http://127.0.0.1:$port/"
wait -n
