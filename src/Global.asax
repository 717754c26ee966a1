<%@ Application CodeBehind="Global.asax.cs" Inherits="MicroStore.Global" Language="C#" %>
