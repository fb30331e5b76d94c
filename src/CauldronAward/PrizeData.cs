/*
 * Plain data holder for one cauldron prize: a numeric id and type, several text labels, a
 * quantity, LWFPath and Image.
 */
namespace CauldronAward
{
    public class PrizeData
    {
        public int id;
        public int Type;
        public string TitleLabel;
        public string TypeLabel;
        public string NameLabel;
        public string QuantityLabel;
        public int QuantityNum;
        public string LWFPath;
        public string Image;
    }
}
