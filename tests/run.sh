#!/bin/bash
# 安装所需软件包, 构建程序、替身和测试, 在 Xvfb 下用 Mono 运行全部测试, 最后一行: N passed, F failed
cd "$(dirname "$0")/.." || exit 1
bash tests/setup.sh || exit 1
dotnet build tests/Tests.csproj -nologo -v q || exit 1
packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
cd tests/bin || exit 1
export MONO_IOMAP=all
xvfb-run -a mono "$packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe" Tests.dll -noshadow | tee xunit.out
rc=${PIPESTATUS[0]}
read t e f s <<< "$(sed -nE 's/.*Total: ([0-9]+), Errors: ([0-9]+), Failed: ([0-9]+), Skipped: ([0-9]+).*/\1 \2 \3 \4/p' xunit.out | tail -1)"
[ -z "$t" ] && { echo "0 passed, 1 failed"; exit 1; }
echo "$((t - f - s)) passed, $((f + e)) failed"
exit $rc
