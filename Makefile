# Lays the site out in $(SITE): pages at its root, every other class in its App_Code, and
# the stand-in assemblies of stubs/ in its bin. `make start` serves it on
# http://127.0.0.1:$(PORT)/ with its files in $(DATA); `make test` runs the tests against
# a fresh copy on a free port.
SITE ?= build/site
DATA ?= $(CURDIR)/data
PORT ?= 8080
SRC = WebUI
MCS = mcs -target:library -nologo -out:$@

.PHONY: site start test

site: build/bin/SRT.Titan.Hosting.dll build/bin/Telerik.Web.UI.dll
	rm -rf $(SITE)
	mkdir -p $(SITE)/App_Code $(DATA)
	cp -r build/bin $(SRC)/App_Themes $(SRC)/App_Data $(SRC)/*.aspx $(SRC)/*.aspx.cs $(SRC)/*.asmx $(SRC)/*.js \
		$(SRC)/sxcportal_6x/*.aspx $(SITE)/
	cp $(SRC)/SaveFileThread.cs $(SRC)/sxcportal_6x/*.cs $(SRC)/App_Code/*.cs $(SITE)/App_Code/
	sed -e 's|C:\\TitanTestData|$(abspath $(DATA))|' \
		-e 's|c:\\temp\\hello.txt|$(abspath $(SITE))/App_Data/hello.txt|' $(SRC)/web.config > $(SITE)/web.config

build/bin/SRT.Titan.Interop.dll: stubs/SRT.Titan.Interop.cs
	mkdir -p build/bin
	$(MCS) $<

build/bin/SRT.Titan.Hosting.dll: stubs/SRT.Titan.Hosting.cs build/bin/SRT.Titan.Interop.dll
	$(MCS) -r:System.Web -r:build/bin/SRT.Titan.Interop.dll $<

build/bin/Telerik.Web.UI.dll: stubs/Telerik.Web.UI/*.cs
	mkdir -p build/bin
	$(MCS) -r:System.Web -r:System.Web.Extensions stubs/Telerik.Web.UI/*.cs

start: site
	./serve $(SITE) $(PORT)

test:
	$(MAKE) site SITE=build/test DATA=$(CURDIR)/build/test-data
	rm -rf build/test-data && mkdir -p build/test-data
	port=$$(python3 -c 'import socket; s = socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])'); \
	./serve build/test $$port & server=$$!; \
	for i in $$(seq 120); do curl -sf -o /dev/null http://127.0.0.1:$$port/Test.aspx && break; sleep 1; done; \
	SITE_URL=http://127.0.0.1:$$port/ TEST_DATA=$(CURDIR)/build/test-data QUICKLINK_FILE=$(CURDIR)/$(SRC)/App_Data/hello.txt \
		dotnet test tests; result=$$?; \
	kill $$server; wait $$server; exit $$result
