using SharperCV;

namespace openCVSpriteFactory
{
    public partial class openCVSpriteFactory
    {
        /// <summary>
        /// The controller handed to SpriteAVI: moves the sprite by dx, dy, bouncing at the edges
        /// of the background, and keeps the new rectangle for getBoundingRectangle.
        /// </summary>
        void moveSprite(ref CvRect spriteRect, CvSize sizeOfSprite, CvSize sizeOfBackground)
        {
            if (dx > 0)
            {
                if (spriteRect.x + dx + sizeOfSprite.width >= sizeOfBackground.width) dx = -dx;
            }
            else
            {
                if (spriteRect.x + dx < 0) dx = -dx;
            }
            if (dy > 0)
            {
                if (spriteRect.y + dy + sizeOfSprite.height >= sizeOfBackground.height) dy = -dy;
            }
            else
            {
                if (spriteRect.y + dy < 0) dy = -dy;
            }
            spriteRect.x += dx;
            spriteRect.y += dy;
            frameCount++;
            if ((frameCount % 147) == 0)
            {
                dx++;
                dy++;
            }
            external_sprite_rectangle = spriteRect;
        }
    }
}
