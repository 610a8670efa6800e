namespace ClientPlatform
{
    public class ICCV4 : ICC_Profile
    {
        public ICCV4()
            : base(new ProfileDescriptionTagV4(), new TextDescriptionTagV4(0x646D6E64 /* 'dmnd' */), new TextDescriptionTagV4(0x646D6464 /* 'dmdd' */))
        {
            Version = 4.2;
            _Header = new ICCV4_Header();
            _Tags.Add(new CopyrightTagV4());
        }
    }
}
