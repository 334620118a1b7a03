# Builds the program, its tests and the stand-ins in stubs/, and runs them under Mono (see README.md).
XBUILD = xbuild /nologo /v:minimal
XVFB = $(if $(DISPLAY),,xvfb-run -a -s "-screen 0 1024x768x24")
STUBS = $(CURDIR)/stubs/bin
# The stand-ins replace Mono's System.Management and Windows' shell32.dll; MONO_IOMAP lets the
# program's backslash paths through.
RUNENV = MONO_IOMAP=all MONO_PATH=$(STUBS) LD_LIBRARY_PATH=$(STUBS)$(if $(LD_LIBRARY_PATH),:$(LD_LIBRARY_PATH))

.PHONY: build stubs test run clean
build: stubs
	$(XBUILD) src/gsr2.csproj
	$(XBUILD) tests/gsr2.Tests.csproj

stubs:
	mkdir -p $(STUBS)
	mcs -nologo -target:library -out:$(STUBS)/System.Management.dll stubs/System.Management/*.cs
	gcc -shared -fPIC -O2 -o $(STUBS)/libshell32.so stubs/shell32/shell32.c

test: build
	$(RUNENV) $(XVFB) nunit-console -nologo tests/bin/Debug/gsr2.Tests.dll

run: build
	$(RUNENV) $(XVFB) mono src/bin/Debug/gsr2.exe

clean:
	rm -rf $(STUBS) src/bin src/obj tests/bin tests/obj TestResult.xml
