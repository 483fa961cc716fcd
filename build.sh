#!/usr/bin/env bash
# Installs what is missing, builds the solution and, with "test", runs the tests under Mono.
set -e
cd "$(dirname "$0")"
need=()
command -v mono >/dev/null || need+=(mono-complete)
command -v fastcgi-mono-server4 >/dev/null || need+=(mono-fastcgi-server4)
command -v nginx >/dev/null || need+=(nginx-light)
/usr/bin/python3 -c 'import aiosmtpd' 2>/dev/null || need+=(python3-aiosmtpd)
if [ ${#need[@]} -gt 0 ]; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${need[@]}" >/dev/null
fi
dotnet build DocumentRouter.sln -nologo -v q -clp:ErrorsOnly
if [ "$1" = "test" ]; then
  packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
  export MONO_IOMAP=all
  mono "$packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe" \
    tests/DocumentRouter.Tests/bin/Debug/net48/DocumentRouter.Tests.dll -noshadow -parallel none | tee /tmp/documentrouter-tests.log
  rc=${PIPESTATUS[0]}
  # the plain closing line: "N passed, N failed"
  sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' /tmp/documentrouter-tests.log |
    awk '{ printf "%d passed, %d failed, %d skipped\n", $1-$3-$4, $2+$3, $4 }'
  exit $rc
fi
