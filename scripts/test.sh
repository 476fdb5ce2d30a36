#!/usr/bin/env bash
# Builds everything, starts the site with its database and stand-ins, runs every test, then stops what it started.
source "$(dirname "$0")/common.sh"
trap stop_site EXIT
install_packages
build tests/Backend.Tests/Backend.Tests.csproj
start_site
runner=$(ls "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
mono "$runner" "$ROOT/tests/Backend.Tests/bin/Debug/net48/Backend.Tests.dll" -parallel none -noshadow
