#!/usr/bin/env bash
# Starts the stand-in feed server, runs the app on the stand-in phone (PhoneHost) with its downloads going
# through that server, and stops the server when the phone exits. Commands for the phone come on standard input.
set -e
cd "$(dirname "$0")"
dotnet build lookbookdotnu.slnx -v q -nologo -clp:NoSummary >&2
dotnet stubs/FeedServer/bin/Debug/net10.0/FeedServer.dll --urls http://127.0.0.1:5080 &
trap 'kill $!' EXIT
until (exec 3<>/dev/tcp/127.0.0.1/5080) 2>/dev/null; do sleep 0.2; done
http_proxy=http://127.0.0.1:5080 dotnet stubs/PhoneHost/bin/Debug/net10.0/PhoneHost.dll
