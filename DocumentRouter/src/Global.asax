<%@ Application Language="C#" Inherits="DocumentRouter.Global" %>
