/*
 * Carries a gift entry and its list index through asynchronous item creation.
 */
using com.game.data;
using com.game.vo;
using System;

namespace Com.Game.Module.Activity
{
    class ItemInfo
    {
        public SysGiftVo giftVO;
        public Byte index;
    }
}
