#!/usr/bin/env bash
# Starts FinancialControl's MariaDB on 127.0.0.1:3307 with its data in db/data (made on the first run),
# root's password as in src/DB.cs, and loads db/schema.sql when database costControl is missing.
set -e
cd "$(dirname "$0")"
PATH=$PATH:/usr/sbin
data=$PWD/data
password=$(sed -n 's/.*password=\([^;"]*\).*/\1/p' ../src/DB.cs)
client() { mariadb --no-defaults -S "$data/mariadb.sock" -uroot "$@"; }
ping() { mariadb-admin --no-defaults -S "$data/mariadb.sock" ping >/dev/null 2>&1; }

if [ ! -d "$data/mysql" ]; then
  mkdir -p "$data"
  mariadb-install-db --no-defaults --auth-root-authentication-method=normal --datadir="$data" --user=root >"$data/server.log"
  fresh=1
fi
if ! ping; then
  mariadbd --no-defaults --user=root --datadir="$data" --socket="$data/mariadb.sock" \
    --bind-address=127.0.0.1 --port=3307 --character-set-server=utf8mb4 >>"$data/server.log" 2>&1 &
  for i in $(seq 60); do ping && break; sleep 1; done
fi
if [ -n "$fresh" ]; then
  client -e "ALTER USER 'root'@'localhost' IDENTIFIED BY '$password'; ALTER USER 'root'@'127.0.0.1' IDENTIFIED BY '$password';"
fi
client -p"$password" -e "USE costControl" 2>/dev/null || client -p"$password" <schema.sql
echo "MariaDB answers on 127.0.0.1:3307"
