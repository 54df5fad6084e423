#!/usr/bin/env bash
# Installs what the tests need, builds the stand-ins of stubs/ and the test data, starts the
# services the tests use (PostgreSQL with ODBC, an SMTP server, an HTTP server, all on loopback)
# and runs every test under Xvfb.
set -euo pipefail
cd "$(dirname "$0")"
top=$PWD
out=$top/out

as_root() { if [ "$(id -u)" = 0 ]; then "$@"; else sudo "$@"; fi; }
as_postgres() { if [ "$(id -u)" = 0 ]; then runuser -u postgres -- "$@"; else sudo -u postgres "$@"; fi; }

packages="mono-complete xvfb xauth libgdiplus gcc binutils-mingw-w64-x86-64 postgresql odbc-postgresql unixodbc python3-aiosmtpd"
if ! dpkg -s $packages >/dev/null 2>&1; then
	as_root apt-get update -q
	as_root env DEBIAN_FRONTEND=noninteractive apt-get install -y -q $packages
fi

# Stand-ins (stubs/) and test data
mkdir -p "$out/stubs" "$out/testdata" "$out/http" "$out/mail" "$out/eventlog"
dotnet build stubs/System.Management -o "$out/stubs" -nologo -v q
gcc -shared -fPIC -O2 -Wall -o "$out/stubs/user32.dll" stubs/winapi/winapi.c
ln -sf user32.dll "$out/stubs/libkernel32.so"
x86_64-w64-mingw32-windres --preprocessor=cpp --preprocessor-arg=-xc -O res -c 65001 tests/strings.rc -o "$out/testdata/strings.res"
echo "class Strings {}" > "$out/testdata/strings.cs"
mcs -nologo -target:library -win32res:"$out/testdata/strings.res" -out:"$out/testdata/strings.dll" "$out/testdata/strings.cs"
echo "served by python3 -m http.server" > "$out/http/hello.txt"

# PostgreSQL with a test database and user, reached through the ODBC driver
cluster=$(pg_lsclusters -h | awk 'NR == 1 { print $1 " " $2 }')
as_root pg_ctlcluster $cluster start 2>/dev/null || true
as_postgres psql -q -v ON_ERROR_STOP=1 <<'SQL'
SELECT 'CREATE ROLE allelio LOGIN PASSWORD ''allelio''' WHERE NOT EXISTS (SELECT FROM pg_roles WHERE rolname = 'allelio') \gexec
SELECT 'CREATE DATABASE allelio_test OWNER allelio' WHERE NOT EXISTS (SELECT FROM pg_database WHERE datname = 'allelio_test') \gexec
SQL

# SMTP and HTTP servers on loopback, stopped when the tests end
smtp_port=${ALLELIO_TEST_SMTP_PORT:-2525}
http_port=${ALLELIO_TEST_HTTP_PORT:-8765}
/usr/bin/python3 tests/smtp_server.py "$smtp_port" "$out/mail" >"$out/smtp.log" 2>&1 & smtp_pid=$!
python3 -m http.server --bind 127.0.0.1 "$http_port" --directory "$out/http" >/dev/null 2>&1 & http_pid=$!
trap 'kill $smtp_pid $http_pid 2>/dev/null || true' EXIT
for port in "$smtp_port" "$http_port"; do
	for i in $(seq 50); do (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null && break; sleep 0.2; done
done

export ALLELIO_TEST_ODBC="Driver={PostgreSQL Unicode};Server=localhost;Port=5432;Database=allelio_test;Uid=allelio;Pwd=allelio;"
export ALLELIO_TEST_SMTP="127.0.0.1:$smtp_port" ALLELIO_TEST_MAILDIR="$out/mail"
export ALLELIO_TEST_HTTP="http://127.0.0.1:$http_port/"
export ALLELIO_TEST_DATA="$out/testdata"
export MONO_IOMAP=all MONO_EVENTLOG_TYPE="local:$out/eventlog"
export MONO_PATH="$out/stubs" LD_LIBRARY_PATH="$out/stubs${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
xvfb-run -a dotnet test tests -nologo "$@"
