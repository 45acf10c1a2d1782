#!/usr/bin/env bash
# Builds the solution, starts the microblog API stand-in (stubs/MicroblogApi), fastcgi-mono-server4
# and nginx on loopback, and prints the site's address. With the argument "test" it runs the tests
# against them instead of waiting, and then stops everything it started.
set -e
cd "$(dirname "$0")"
dotnet build Sina.slnx
mkdir -p .run
trap 'kill $(jobs -p) 2>/dev/null' EXIT
# The app key and secret are the ones in 002_SinaControllers/Web.config and tests/App.config.
dotnet stubs/MicroblogApi/bin/Debug/net10.0/MicroblogApi.dll http://127.0.0.1:8091/ dpf43f3p2l4k3l03 kd94hf93k423kf44 > .run/api.log 2>&1 &
fastcgi-mono-server4 /applications=/:"$PWD/002_SinaControllers/" /socket=tcp:127.0.0.1:9001 > .run/fastcgi.log 2>&1 &
nginx -p "$PWD/" -e .run/error.log -c nginx.conf &
for port in 8091 9001 8081; do
    timeout 60 bash -c "until (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null; do sleep 1; done"
done
echo "The site: http://127.0.0.1:8081/"
if [ "$1" = test ]; then
    dotnet test tests --no-build
else
    wait
fi
