<%@ WebService Language="C#" Class="MfpWebServices.MFPCoreWS" %>
