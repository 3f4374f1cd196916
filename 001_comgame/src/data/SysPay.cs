namespace com.game.data
{
    public class SysPay
    {
        public uint unikey;
        public int pay_mode; // MONEY_PAY_MODE it is listed in
        public int type; // 2: the month card
        public string name;
        public int money; // price
        public int diamond; // diamonds it buys
        public int icon; // icon sprite
        public int hot; // 1: marked as recommended
        public int doublebonus; // bonus diamonds on the first pay of this amount
        public int bonus; // bonus diamonds on every pay
    }
}
