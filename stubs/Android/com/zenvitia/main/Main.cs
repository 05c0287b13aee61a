// Plain stand-in for the ad SDK under its second Java name (com.zenvitia.main.Main): it answers
// with the same SDK object as com.lali.main.Main.
namespace com.zenvitia.main
{
    public class Main
    {
        public static com.lali.main.Main getInstance() { return com.lali.main.Main.getInstance(); }
    }
}
