#!/usr/bin/env bash
# Builds and starts the site at http://127.0.0.1:8080/login.aspx: the stand-in SQL Server, fastcgi-mono-server4
# and nginx. Stopping this script stops them all. DATABASE names the SQLite file that holds the data.
set -e
cd "$(dirname "$0")"
dotnet build -nologo -v q Aspx.slnx
mkdir -p run
trap 'kill $(jobs -p) 2>/dev/null' EXIT
trap exit INT TERM
dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll "${DATABASE:-src/App_Data/aspx.db}" src/App_Data/schema.sql &
fastcgi-mono-server4 /applications=/:"$PWD/src" /socket=tcp:127.0.0.1:9000 &
nginx -p "$PWD" -c nginx.conf -e run/error.log &
wait -n
