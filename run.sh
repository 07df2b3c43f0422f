#!/bin/bash
# Builds the site, starts MariaDB with the schema loaded, then the page's host behind nginx:
# http://127.0.0.1:8080/RecoHistoryDiet.aspx. "./run.sh stop" stops the host and nginx.
set -e
cd "$(dirname "$0")"
stop()
{
    local intPid
    intPid=$(cat "$1" 2>/dev/null) || return 0
    kill "$intPid" 2>/dev/null || true
    while kill -0 "$intPid" 2>/dev/null; do sleep 0.2; done
    rm -f "$1"
}
stop web/Logs/nginx.pid
stop web/Logs/host.pid
[ "$1" = stop ] && exit 0
strPackages="mono-complete mono-fastcgi-server4 nginx-light mariadb-server"
if ! dpkg -s $strPackages >/dev/null 2>&1
then
    apt-get update -q >/dev/null
    DEBIAN_FRONTEND=noninteractive apt-get install -y -q $strPackages >/dev/null
fi
dotnet build -nologo -v q
mkdir -p web/Logs
service mariadb start >web/Logs/mariadb.log 2>&1
mariadb -e "CREATE DATABASE IF NOT EXISTS reco; CREATE USER IF NOT EXISTS reco@127.0.0.1 IDENTIFIED BY 'reco'; GRANT ALL ON reco.* TO reco@127.0.0.1"
mariadb reco <sql/schema.sql
nohup fastcgi-mono-server4 /applications=/:"$PWD/web" /socket=tcp:127.0.0.1:9000 >web/Logs/host.log 2>&1 &
echo $! >web/Logs/host.pid
nginx -p "$PWD/" -c nginx.conf
for i in $(seq 60)
do
    curl -sf -o /dev/null "http://127.0.0.1:8080/RecoHistoryDiet.aspx?SegmentID=-1" && exit 0
    sleep 1
done
echo "the page did not answer: see web/Logs" >&2
exit 1
