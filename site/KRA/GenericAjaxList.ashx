<%@ WebHandler Language="C#" Class="GenericAjaxList" %>
