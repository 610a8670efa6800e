namespace ClientPlatform
{
    public class ICCV2 : ICC_Profile
    {
        public ICCV2()
            : base(new ProfileDescriptionTag(), new TextDescriptionTag(0x646D6E64 /* 'dmnd' */), new TextDescriptionTag(0x646D6464 /* 'dmdd' */))
        {
            Version = 2.0;
            _Header = new ICCV2_Header();
            _Tags.Insert(0, new CopyrightTag());
        }

        public override void BalanceMatrix()
        {
            base.BalanceMatrix();
        }
    }
}
