using SharperCV;

namespace openCVSpriteFactory
{
    public partial class openCVSpriteFactory
    {
        SpriteAVI theAVI;
        CvRect external_sprite_rectangle;

        int dx = 3; // Sprite movement in x,y
        int dy = 2;
        int frameCount = 0;

        /// <summary>
        /// Initializes the avi object with the ball images as sprites,
        /// circular masks and a fixed background image.
        /// </summary>
        public openCVSpriteFactory()
        { 
            // Ball images are loaded as ball1.jpg through ball7.jpg, so this count must match the
            // files on disk.
            int NUM_OF_SPRITES = 7;
            CvImage[] someFiles = new CvImage[NUM_OF_SPRITES];
            CvImage[] someMasks = new CvImage[NUM_OF_SPRITES];
            for (int i = 0; i < NUM_OF_SPRITES; i++)
                someFiles[i] = new CvImage(@"../images/ball" + (i + 1).ToString() + ".jpg");
            
            // Create circular masks
            CvImage sharpieMask = someFiles[1].CvtToGrey();
            sharpieMask.Zero();
            // Filled circle (thickness -1) of radius 28 centred at 28,28 assumes each ball image
            // is about 56x56 pixels.
            sharpieMask.Circle(new CvPoint(28, 28), 28, CvColor.White, -1);
            // All sprites share one mask object, so changing it changes the mask for every frame.
            for (int i = 0; i < NUM_OF_SPRITES; i++)
                someMasks[i] = sharpieMask;

            theAVI = new SpriteAVI(new CvImage(@"../images/lena.jpg"),
                                   someFiles,
                                   someMasks,
                                   new SpriteAVI.Controller(moveSprite));
        }


        public CvImage QueryFrame() { return theAVI.QueryFrame(); }
        /// <summary>
        /// Where the sprite is in the latest frame, as moveSprite left it.
        /// </summary>
        public CvRect getBoundingRectangle() { return external_sprite_rectangle; }
    }

}
