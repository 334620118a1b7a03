# Builds the program and its tests with xbuild, and runs them under Mono (see README.md).
XBUILD = xbuild /nologo /v:minimal
XVFB = $(if $(DISPLAY),,xvfb-run -a -s "-screen 0 1024x768x24")

.PHONY: build test run clean
build:
	$(XBUILD) src/gsr2.csproj
	$(XBUILD) tests/gsr2.Tests.csproj

test: build
	$(XVFB) nunit-console -nologo tests/bin/Debug/gsr2.Tests.dll

run: build
	$(XVFB) mono src/bin/Debug/gsr2.exe

clean:
	rm -rf src/bin src/obj tests/bin tests/obj TestResult.xml
