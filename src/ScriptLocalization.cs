/// <summary>
/// The English texts of the strings the scripts look up; day and the bonus terms take {0}.
/// </summary>
public static class ScriptLocalization {
    public static string error = "ERROR";
    public static string googleplaysigninerror = "Sign-in failed. Please try again.";
    public static string day = "DAY {0}";
    public static string bonus_ticket = "{0} TICKET";
    public static string bonus_coin = "{0} COINS";
    public static string pleaseconfirm = "PLEASE CONFIRM";
    public static string areyousuretorestart = "Are you sure you want to restart?";
    public static string cancel = "CANCEL";
    public static string yes = "YES";
}
