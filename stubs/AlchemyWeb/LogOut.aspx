<%@ Page Language="C#" %>
<%-- Stand-in for the AlchemyWeb sign-out page. --%>
<!DOCTYPE html>
<html>
<head><title>Afgemeld</title></head>
<body>
    <h3>U bent afgemeld.</h3>
</body>
</html>
