using System;
using SharperCV;


namespace SampleSoccerAVI
{
	public class SpriteAVI {
	
		public delegate void Controller(ref CvRect spriteRect, CvSize sizeOfSprite, CvSize sizeOfBackground);
		//	Delegate of a sprite moving method.
		//	In this delegate need not a return value 
		//	but PLEASE use reference type object to set
		//	the effect value.
		
		private CvImage current;	//	Current frame of the AVI.
		private CvImage original;	//	Original frame of the AVI.
		
		private CvImage [] sprite;		//	Images of the sprite stretching.
		private CvImage [] spriteMask;	//	Ref: sprite.
		private CvRect spriteRect;	//	The position and size of the shown sprite.
		
		private int cyclicSpriteNum;	//	Current number of the sprites.
		
		private Controller theController;	//	The sprite moving method.
		
		public SpriteAVI(CvImage background, CvImage[] sprite, CvImage[] spriteMask, Controller theController) {
			original = background;
			current = background.Copy();
			this.sprite = sprite;
			this.spriteMask = spriteMask;
			this.theController = theController;
			spriteRect = new CvRect(0, 0, sprite[0].Size.width, sprite[0].Size.height);
			}
		
		private void unpasteSprite() {
			// Only the sprite's rectangle is restored from the untouched background, erasing the
			// last frame's ball before it moves.
			current.SetImageROI(spriteRect);
			original.SetImageROI(spriteRect);
			
			original.Copy(current, null);
			}
		
		private void pasteSpriteToCurrent() {
			current.SetImageROI(spriteRect);
			
			// The mask limits the copy to the white disc, so corners of the square frame keep the
			// background.
			sprite[cyclicSpriteNum].Copy(current, spriteMask[cyclicSpriteNum]);
			current.ResetImageROI();
			cyclicSpriteNum++;
			
			if(cyclicSpriteNum>=sprite.Length)
				cyclicSpriteNum = 0;
				
			}
		
		public CvImage QueryFrame() {
			
			unpasteSprite();
			// The sprite size is taken from frame 0, so all frames are assumed to share it.
			theController(ref spriteRect, sprite[0].Size, current.Size);
			
			pasteSpriteToCurrent();
			
			return current;
			}
		
		[STAThread]
		static void Main( string[] args )
		{
		
			CvWindow theWindow = new CvWindow("Soccer Ball");
			SampleSoccerAVI theAVI = new SampleSoccerAVI();
			
			while(true) {
				theWindow.Image = theAVI.QueryFrame();
				// WaitKey returns a negative value when no key arrives within 1 ms; any key ends
				// the loop.
				if( CvWindow.WaitKey( 1 ) >= 0 ) break;
			}
			
		}
	}
}
