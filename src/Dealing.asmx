<%@ WebService Language="C#" CodeBehind="Dealing.asmx.cs" Class="MicroStore.Dealing" %>
