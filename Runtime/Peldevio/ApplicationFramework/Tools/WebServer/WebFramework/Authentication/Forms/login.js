// The built-in login page's script (LoginScriptHandler): posts the form to /login and, once logged in,
// opens the page that asked for the login (the login page is served at /login/<that page>).
function login(form) {
    var request = new XMLHttpRequest();
    request.open("POST", "/login");
    request.setRequestHeader("Content-Type", "application/x-www-form-urlencoded");
    request.onload = function () {
        if (request.status == 200) {
            location.href = location.pathname.replace(/^\/login/, "") || "/";
        } else {
            document.getElementById("error").textContent = request.status + " " + request.statusText;
        }
    };
    request.send("login.username=" + encodeURIComponent(form.username.value) +
        "&login.password=" + encodeURIComponent(form.password.value));
    return false;
}
