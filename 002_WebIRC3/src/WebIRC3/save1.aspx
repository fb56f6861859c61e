<%@ Page Language="C#" AutoEventWireup="false" Inherits="WebIRC3.save1" %>
