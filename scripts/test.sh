#!/usr/bin/env bash
# Builds every part and runs the tests (the tests start the stand-ins and the site themselves).
set -euo pipefail
cd "$(dirname "$0")/.."
export MONO_IOMAP=all
dotnet build JalleVio.slnx -v q -nologo
dotnet test tests/JalleVio.Tests/JalleVio.Tests.csproj --no-build -v q -nologo
