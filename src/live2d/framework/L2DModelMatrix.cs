/*
 * Model matrix that keeps the model's unscaled width and height, so its helpers can place a scaled
 * model by edge or center through translations.
 */
using UnityEngine;

namespace live2d.framework
{
	public class L2DModelMatrix : L2DMatrix44
	{
		float width;
		float height;

		public L2DModelMatrix(float w,float h)
		{
			
			width=w;
			height=h;
		}
		public void setPosition(float x, float y)
		{
			translate(x, y);
		}
		
		public void setCenterPosition(float x, float y)
		{
			// Uses the current scale, so set the scale first; for example, width 2 at scale 0.5
			// with x 0 translates by -0.5.
			float w = width * getScaleX();
			float h = height * getScaleY();
			translate(x - w/2, y - h/2);

		}
		
		public void top(float y)
		{
			setY(y);
		}
		
		public void bottom(float y)
		{
			float h=height*getScaleY();
			translateY(y-h);
		}
		
		public void left(float x)
		{
			setX(x);
		}
		
		public void right(float x)
		{
			float w=width*getScaleX();
			translateX(x-w);
		}
		
		public void centerX(float x)
		{
			float w=width*getScaleX();
			translateX(x-(w/2));
		}
		
		public void centerY(float y)
		{
			float h=height*getScaleY();
			translateY(y-(h/2));
		}
		
		public void setX(float x)
		{
			translateX(x);
		}
		
		public void setY(float y)
		{
			translateY(y);
		}
		
		public void setHeight(float h)
		{
			// Scales both axes by h/height, with Y negated; for example, height 2 and h 1 pass 0.5
			// and -0.5.
			float scaleX=h/height;
			float scaleY=-scaleX;
			scale(scaleX, scaleY);
		}
		
		public void setWidth(float w)
		{
			float scaleX=w/width;
			float scaleY=-scaleX;
			scale(scaleX, scaleY);
		}			
	}
}
