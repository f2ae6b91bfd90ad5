#!/usr/bin/env bash
# Lays the data that the programs read at run time into place (CommonApplicationData is /usr/share under Mono).
set -euo pipefail
cd "$(dirname "$0")"
# task rights read by the DefaultSecurityManager stand-in (stubs/Sage.Framework/ApplicationServices.cs)
install -D -m 644 stubs/Sage.Framework/TaskRights.xml /usr/share/Sage/ApplicationServices/TaskRights.xml
# service host (006): type registry and settings, each mode folder's remoting settings, the mode routing catalogs
install -D -m 644 006_SageServiceHost/data/TypeRegistry.xml /usr/share/Sage/ServiceHost/TypeRegistry.xml
install -D -m 644 006_SageServiceHost/data/ServiceHostSettings.xml /usr/share/Sage/ServiceHost/ServiceHostSettings.xml
install -D -m 644 006_SageServiceHost/data/ServerMode/RemoteHost.xml /usr/share/Sage/ServiceHost/ServerMode/RemoteHost.xml
install -D -m 644 006_SageServiceHost/data/WorkstationMode/RemoteHost.xml /usr/share/Sage/ServiceHost/WorkstationMode/RemoteHost.xml
install -D -m 644 006_SageServiceHost/data/RoutingCatalogs/ServerMode/ServiceHost.xml /usr/share/Sage/Messaging/RoutingCatalogs/Sage.ServiceHost.Host/ServerMode/ServiceHost.xml
install -D -m 644 006_SageServiceHost/data/RoutingCatalogs/WorkstationMode/ServiceHost.xml /usr/share/Sage/Messaging/RoutingCatalogs/Sage.ServiceHost.Host/WorkstationMode/ServiceHost.xml
# UI (004): the document viewer's application icon that ClassificationMediator loads (a blank placeholder)
install -D -m 644 004_SageDocumentManagementUI/data/DM.ico /usr/share/Sage/Accounting/Accounting.System/DM.ico
# Common (002): the client's server name and routing catalog; the server folder (its Temp folder is made on use)
install -D -m 644 002_SageDocumentManagementCommon/data/DMClient/DMServerName.xml "/usr/share/Sage/DocumentManagement/Version 1.0/DMClient/DMServerName.xml"
install -D -m 644 002_SageDocumentManagementCommon/data/DMClient/DMClientCatalog.xml "/usr/share/Sage/DocumentManagement/Version 1.0/DMClient/DMClientCatalog.xml"
install -d "/usr/share/Sage/DocumentManagement/Version 1.0/DMServer"
# Business (001): the DM server's folders (ServerLocator) with the default settings and stamp layouts, and the DM
# server's file target in the service host's server-mode routing catalogs
dm="/usr/share/Sage/DocumentManagement/Version 1.0"
install -d "$dm/DMServer/Settings/Default" "$dm/DMServer/Queries/System" "$dm/DMServer/Queries/User" "$dm/DMServer/Temp" "$dm/DMServer/LogFiles"
install -m 644 001_SageDocumentManagementBusiness/data/Settings/Default/DocumentManagement.xml "$dm/DMServer/Settings/Default/DocumentManagement.xml"
install -m 644 001_SageDocumentManagementBusiness/data/Settings/Default/Stamps.xml "$dm/DMServer/Settings/Default/Stamps.xml"
install -D -m 644 001_SageDocumentManagementBusiness/data/RoutingCatalogs/ServerMode/DMServerFiles.xml /usr/share/Sage/Messaging/RoutingCatalogs/Sage.ServiceHost.Host/ServerMode/DMServerFiles.xml
# Services (005): the client's service catalog (message id -> lookup target); the accounting stored procedures
# (AccountingSP, in the Business assembly) where SpNameResolver loads them; the SM communication centre's catalog (stand-in)
install -D -m 644 005_SageDocumentManagementServices/data/DMClient/ServiceCatalog.xml "/usr/share/Sage/DocumentManagement/Version 1.0/DMClient/ServiceCatalog.xml"
install -D -m 644 out/Sage.DocumentManagement.Business.dll /usr/share/Sage/Accounting/Shared/DM.StoredProcedures.Accounting.dll
install -D -m 644 stubs/Sage.Framework/SMCommCenterCatalog.xml /usr/share/Sage/Accounting/Config/RoutingCatalogs/SM/SMCommCenterCatalog.xml
# DM server targets (001) on the service host's server-mode board
install -D -m 644 006_SageServiceHost/data/RoutingCatalogs/ServerMode/DocumentManagement.xml /usr/share/Sage/Messaging/RoutingCatalogs/Sage.ServiceHost.Host/ServerMode/DocumentManagement.xml
