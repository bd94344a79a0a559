/*
 * Lays out a list of items along one scroll axis and, when Fixable, snaps the list to the nearest
 * item once a drag ends. Update recomputes the snap index from the live scroll while the list is
 * being dragged or still moving fast. LateUpdate then gives each item a position: the live scroll,
 * or a value eased toward the snap index, with each following item offset by one more span.
 * ConvertScroll moves the active axis into x, so items and mPreviousScrollValue work in one
 * dimension.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


public class UI_ScrollList : UI_Scroll
{
    public enum FLICK_DIRECTION { X, Y }

    public Vector2 RenderSeconds;
    public Vector2 SizeSeconds;
    public Vector2 SpanSeconds;

    public FLICK_DIRECTION FlickDirection;
    public bool Fixable;

    private List<UI_ScrollListItem> mItems;
    /// <summary>
    /// Active-axis value last passed to the first item; easing starts from it.
    /// </summary>
    private float mPreviousScrollValue;
    private float mSmoothTime;
    /// <summary>
    /// Item the list snaps to when Fixable and idle.
    /// </summary>
    private int mScrollIndex;
    private float mEasingVelocity;

    public void ClearItems( bool iIsDestroy )
    {
        if ( iIsDestroy )
        {
            foreach ( UI_ScrollListItem element in mItems )
            {
                Destroy( element.gameObject );
            }
        }

        mItems.Clear();
    }

    public void AddItem( UI_ScrollListItem iItem )
    {
        iItem.transform.parent = transform;

        mItems.Add( iItem );
        UpdateItems();
    }

    public void RemoveItem( UI_ScrollListItem iItem )
    {
        mItems.Remove( iItem );
        UpdateItems();
    }

    public int GetItemCount()
    {
        return mItems.Count;
    }

    public IEnumerable<UI_ScrollListItem> GetItems()
    {
        return mItems;
    }

    public UI_ScrollListItem GetItem( int iIndex )
    {
        return mItems[iIndex];
    }

    public void AddScrollIndex( int iValue )
    {
        mScrollIndex += iValue;
        mScrollIndex = Mathf.Clamp( mScrollIndex, 0, GetItemCount() - 1 );
    }

    public void SetScrollIndex( int iIndex )
    {
        mScrollIndex = Mathf.Clamp( iIndex, 0, GetItemCount() - 1 );
    }

    public int GetScrollIndex()
    {
        return mScrollIndex;
    }

    public int CalcScrollIndex()
    {
        // Example: size 100 plus gap 20 gives a span of 120; a scroll of -300 gives 300/120 = 2.5,
        // which rounds away from zero to index 3.
        float value = Mathf.Clamp( ScrollValue( -GetScroll() ), 0.0f, ScrollValue( GetScrollMax() ) );
        int index = ( int )Math.Round( value / ScrollValue( GetSpan() ), MidpointRounding.AwayFromZero );

        return Mathf.Clamp( index, 0, GetItemCount() - 1 );
    }

    public Vector2 GetSpan()
    {
        return SizeSeconds + SpanSeconds;
    }

    public float GetEasingVelocity()
    {
        return mEasingVelocity;
    }

    private void UpdateItems()
    {
        Vector2 position = Vector3.zero;

        if ( IsSampling() || GetVelocity().magnitude > 1.0f )
        {
            position = ConvertScroll( GetScroll() );
        }
        else if ( Fixable )
        {
            float source = mPreviousScrollValue;
            float target = ScrollValue( -( GetSpan() * mScrollIndex ) );
            // Eases toward the negated offset of the snap index; the fixed 0.015 delta time makes
            // the step per frame rather than per second.
            float easingValue = Mathf.SmoothDamp( source, target, ref mEasingVelocity, 0.015f, 1000.0f, 0.015f );
            position = ConvertScroll( easingValue );

            switch ( FlickDirection )
            {
                case FLICK_DIRECTION.X:
                    SetScroll( position );
                    break;

                case FLICK_DIRECTION.Y:
                    // For Y lists the eased value sits in x after ConvertScroll, so it is written
                    // back to y.
                    SetScroll( new Vector2( 0.0f, position.x ) );
                    break;
            }
        }
        else
        {
            position = ConvertScroll( GetScroll() );
        }

        mPreviousScrollValue = position.x;

        Vector2 span = ConvertScroll( GetSpan() );

        foreach ( UI_ScrollListItem element in mItems )
        {
            // With position 0 and span 120, the items receive 0, 120, 240 and so on.
            element.OnScroll( position );
            position += span;
        }

        // Three items of size 100 with gap 20 give 360 - 20 = 340; with a ScrollArea the visible
        // length is also subtracted, never going below zero.
        Vector2 scrollMax = GetSpan() * GetItemCount() - SpanSeconds;

        if ( ScrollArea != null )
        {
            scrollMax.x = Mathf.Max( scrollMax.x - RenderSeconds.x, 0.0f );
            scrollMax.y = Mathf.Max( scrollMax.y - RenderSeconds.y, 0.0f );
        }

        SetScrollMax( scrollMax );
    }

    private float ScrollValue( Vector2 iScroll )
    {
        switch ( FlickDirection )
        {
            case FLICK_DIRECTION.X: return iScroll.x;
            case FLICK_DIRECTION.Y: return iScroll.y;
        }

        return 0.0f;
    }

    private Vector2 ConvertScroll( Vector2 iScroll )
    {
        switch ( FlickDirection )
        {
            case FLICK_DIRECTION.X: return new Vector2( iScroll.x, 0.0f );
            case FLICK_DIRECTION.Y: return new Vector2( iScroll.y, 0.0f );
        }

        return Vector2.zero;
    }

    private Vector2 ConvertScroll( float iScrollValue )
    {
        return new Vector2( iScrollValue, 0.0f );
    }

    protected override void Update()
    {
        base.Update();

        Vector2 currentScrollValue = ConvertScroll( -GetScroll() );

        // While the list is dragged or moving, the snap index tracks the nearest item and the
        // easing start tracks the live scroll, so the ease after release begins where the list is.
        if ( IsSampling() || GetVelocity().magnitude > 1.0f )
        {
            mScrollIndex = CalcScrollIndex();
            mPreviousScrollValue = -currentScrollValue.x;
        }
    }

    /// <summary>
    /// Runs after Update, so the layout uses the refreshed index.
    /// </summary>
    public void LateUpdate()
    {
        UpdateItems();
    }

    protected override void Awake()
    {
        base.Awake();

        mItems = new List<UI_ScrollListItem>();
        mPreviousScrollValue = 0.0f;
    }
}
