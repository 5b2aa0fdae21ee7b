#!/usr/bin/env bash
# Starts the stand-ins the program and the tests talk to, each on this machine only:
# MariaDB (stands in for the MySQL data source), CUPS with a PDF printer (stands in for the label printer),
# the cloud stand-in server (stubs/CloudServer) and the SQL Server stand-in (stubs/SqlServer). Safe to run twice.
set -u
cd "$(dirname "$0")/.."
# MariaDB on 127.0.0.1:3306, database norvitra, user norvitra/norvitra
if ! mysqladmin ping >/dev/null 2>&1; then
  mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
  (mysqld_safe --bind-address=127.0.0.1 >/dev/null 2>&1 &)
  for i in $(seq 1 30); do mysqladmin ping >/dev/null 2>&1 && break; sleep 1; done
fi
mysql -uroot <<'SQL'
CREATE DATABASE IF NOT EXISTS norvitra;
CREATE USER IF NOT EXISTS 'norvitra'@'localhost' IDENTIFIED BY 'norvitra';
CREATE USER IF NOT EXISTS 'norvitra'@'127.0.0.1' IDENTIFIED BY 'norvitra';
GRANT ALL ON norvitra.* TO 'norvitra'@'localhost';
GRANT ALL ON norvitra.* TO 'norvitra'@'127.0.0.1';
SQL
# CUPS with the cups-pdf queue "PDF" as default printer: a print lands as a PDF in $HOME/PDF
if ! lpstat -r 2>/dev/null | grep -q 'is running'; then
  (cupsd >/dev/null 2>&1 || true)
  for i in $(seq 1 20); do lpstat -r 2>/dev/null | grep -q 'is running' && break; sleep 1; done
fi
lpstat -p PDF >/dev/null 2>&1 || lpadmin -p PDF -v cups-pdf:/ -E -m lsb/usr/cups-pdf/CUPS-PDF_opt.ppd
lpadmin -d PDF
# The cloud stand-in (sign-in, templates, data files, uploads, updates, logs) on 127.0.0.1:18080
if ! curl -s -o /dev/null http://127.0.0.1:18080/ 2>/dev/null; then
  (nohup python3 stubs/CloudServer/cloud_server.py --port 18080 --data stubs/CloudServer/data >/dev/null 2>&1 &)
  for i in $(seq 1 20); do curl -s -o /dev/null http://127.0.0.1:18080/ && break; sleep 0.5; done
fi
# The SQL Server stand-in on 127.0.0.1:14330, running each query on the MariaDB above (Debian's python3-pymysql)
if ! (exec 3<>/dev/tcp/127.0.0.1/14330) 2>/dev/null; then
  (nohup /usr/bin/python3 stubs/SqlServer/sql_server.py --port 14330 >/dev/null 2>&1 &)
  for i in $(seq 1 20); do (exec 3<>/dev/tcp/127.0.0.1/14330) 2>/dev/null && break; sleep 0.5; done
fi
exit 0
