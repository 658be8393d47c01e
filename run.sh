#!/usr/bin/env bash
# ./run.sh test   builds and runs the tests against the database lanrania_test
# ./run.sh start  starts MariaDB, loads db/schema.sql into a new database lanrania,
#                 and serves the site through fastcgi-mono-server4 and nginx on 127.0.0.1:8080
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all

database() {
  mysqladmin ping >/dev/null 2>&1 || service mariadb start >/dev/null
  mysql -e "CREATE USER IF NOT EXISTS 'lanrania'@'%' IDENTIFIED BY 'lanrania';
            GRANT ALL ON lanrania.* TO 'lanrania'@'%';
            GRANT ALL ON lanrania_test.* TO 'lanrania'@'%';
            CREATE DATABASE IF NOT EXISTS lanrania_test CHARACTER SET utf8mb4;"
}

case "${1:-}" in
  test)
    database
    dotnet build
    dotnet test --no-build tests/LANRANIA.Tests
    ;;
  start)
    database
    if ! mysql -e "USE lanrania" 2>/dev/null; then
      mysql -e "CREATE DATABASE lanrania CHARACTER SET utf8mb4"
      mysql lanrania < db/schema.sql
    fi
    dotnet build src/LANRANIA
    site="$PWD/src/LANRANIA"
    mkdir -p "$site"/Content/Images/xq "$site"/Content/Images/Building "$site"/Content/Images/room
    pkill -f fastcgi-mono-server4 || true
    while pgrep -f fastcgi-mono-server4 >/dev/null; do sleep 0.2; done
    nohup fastcgi-mono-server4 /applications=/:"$site" /socket=tcp:127.0.0.1:9000 > /tmp/lanrania-fastcgi.log 2>&1 &
    cat > /tmp/lanrania-nginx.conf <<CONF
pid /tmp/lanrania-nginx.pid;
error_log /tmp/lanrania-nginx.log;
events {}
http {
  access_log off;
  client_max_body_size 20m;
  server {
    listen 127.0.0.1:8080;
    root $site;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_pass 127.0.0.1:9000;
    }
  }
}
CONF
    nginx -s stop -c /tmp/lanrania-nginx.conf 2>/dev/null || true
    nginx -c /tmp/lanrania-nginx.conf
    echo "LANRANIA: http://127.0.0.1:8080/  (log in as admin / aaa111)"
    ;;
  *)
    echo "usage: ./run.sh test | start" >&2; exit 2 ;;
esac
