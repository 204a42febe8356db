#!/bin/sh
# Starts a MariaDB server of this project's own for the OLE DB stand-in (OleDb.cs): user root with
# no password, on 127.0.0.1 and the port in DBCONVENT_PORT (3306 when unset), its data in
# DBCONVENT_DATA (/tmp/dbconvent-mariadb when unset). It returns once the server answers.
set -e
port=${DBCONVENT_PORT:-3306}
data=${DBCONVENT_DATA:-/tmp/dbconvent-mariadb}
if [ ! -d "$data/mysql" ]; then
	mkdir -p "$data"
	mariadb-install-db --auth-root-authentication-method=normal --user=root --datadir="$data" >/dev/null
fi
nohup mariadbd --user=root --datadir="$data" --bind-address=127.0.0.1 --port="$port" \
	--socket="$data/mariadb.sock" --pid-file="$data/mariadb.pid" >"$data/server.log" 2>&1 &
for i in $(seq 60); do
	mariadb-admin --protocol=tcp -h127.0.0.1 -P"$port" -uroot ping >/dev/null 2>&1 && exit 0
	sleep 1
done
echo "MariaDB did not start; see $data/server.log" >&2
exit 1
