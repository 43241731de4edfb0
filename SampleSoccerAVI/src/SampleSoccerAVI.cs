/*
 * Makes a bouncing ball animation: seven loaded ball frames share one circular grey mask and go
 * with a background image to SpriteAVI, whose frame queries call moveSprite to move the sprite.
 */
using SharperCV;

namespace SampleSoccerAVI
{
	public class SampleSoccerAVI {
	
		private SpriteAVI theAVI;
		private int dx = 3, dy = 2;
		private int frameCount = 0;
		
		public SampleSoccerAVI() {
			int numOfFrame = 7;
			CvImage[] ballFrame = new CvImage[numOfFrame];
			CvImage[] ballMask = new CvImage[numOfFrame];
			int i;
			for(i = 0;i<numOfFrame;i++)ballFrame[i] = new CvImage("ball"+(i+1).ToString()+".jpg");	//	Load the sprite images.
			// The mask copies frame 2's size in grey, then is cleared to black and given a filled
			// white disk.
			CvImage ball = ballFrame[1].CvtToGrey();
			ball.Zero();
			ball.Circle(new CvPoint(28, 28), 28, CvColor.White, -1);
			
			for(i = 0;i<numOfFrame;i++)ballMask[i] = ball;
			
			theAVI = new SpriteAVI(new CvImage("lena.jpg"), ballFrame, ballMask, new SpriteAVI.Controller(moveSprite));
			
			}
		
		private void moveSprite(ref CvRect spriteRect, CvSize sizeOfSprite, CvSize sizeOfBackground) {
			if(dx>0) {
				if(spriteRect.x + dx + sizeOfSprite.width >= sizeOfBackground.width)dx = -dx;
			}
			else {
				if(spriteRect.x + dx < 0)dx = -dx;
			}
			if(dy>0) {
				if(spriteRect.y + dy + sizeOfSprite.height >= sizeOfBackground.height)dy = -dy;
			}
			else {
				if(spriteRect.y + dy < 0)dy = -dy;
			}
			spriteRect.x += dx;
			spriteRect.y += dy;
			frameCount++;
			// Every 147 frames both steps grow by one, so a negative step like -3 shrinks to -2.
			if((frameCount%147) == 0){
				dx++;
				dy++;
				}
		}
		
		public CvImage QueryFrame() {
			return theAVI.QueryFrame();
		}
	}
}
