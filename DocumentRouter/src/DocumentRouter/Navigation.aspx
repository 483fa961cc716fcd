<%@ Page Language="C#" %>
<!DOCTYPE html>
<html>
<head>
    <title>DocumentRouter</title>
    <link rel="stylesheet" type="text/css" href="../Data/DocumentRouter.css" />
</head>
<body class="Navigation">
    <p>Selecteer een document in de lijst om het te bekijken.</p>
</body>
</html>
