<%@ Application Language="C#" ClassName="KraApplication" Inherits="ASP.global_asax" %>
