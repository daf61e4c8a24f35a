/*
 * Comparison functions for sorting item configs and baobao, each returning negative, zero or
 * positive. Every function puts null entries after non-null ones, and two nulls compare equal.
 * Items are compared by star, then level, then type, then property, then id; baobao are compared
 * by level alone.
 */
using UnityEngine;

public class Utils {
    //排序
    public static int SortUp(ItemConfig leftItemConfig, ItemConfig rightItemConfig) {

        if (leftItemConfig == null && rightItemConfig == null) {
            return 0;
        } else if (leftItemConfig == null) {
            return 1;
        } else if (rightItemConfig == null) {
            return -1;
        }

        // Ascending on star, level, type and property, so with equal stars of 3, levels 2 and 5
        // give -1 and the level-2 item comes first.
        if (leftItemConfig.star < rightItemConfig.star) {
            return -1;
        } else if (leftItemConfig.star > rightItemConfig.star) {
            return 1;
        }

        if (leftItemConfig.level < rightItemConfig.level) {
            return -1;
        } else if (leftItemConfig.level > rightItemConfig.level) {
            return 1;
        }

        if (leftItemConfig.type < rightItemConfig.type) {
            return -1;
        } else if (leftItemConfig.type > rightItemConfig.type) {
            return 1;
        }
        if (leftItemConfig.property < rightItemConfig.property) {
            return -1;
        } else if (leftItemConfig.property > rightItemConfig.property) {
            return 1;
        }
        // The id tie-break is descending even in this ascending sort: id 10 against id 7 returns
        // -1, so the higher id comes first.
        if (leftItemConfig.id < rightItemConfig.id) {
            return 1;
        } else if (leftItemConfig.id > rightItemConfig.id) {
            return -1;
        }
        return 0;

    }
    //降序
    public static int SortDown(ItemConfig leftItemConfig, ItemConfig rightItemConfig) {

        if (leftItemConfig == null && rightItemConfig == null) {
            return 0;
        } else if (leftItemConfig == null) {
            return 1;
        } else if (rightItemConfig == null) {
            return -1;
        }

        // Every key is descending here, so the higher star, level, type and property come first.
        if (leftItemConfig.star < rightItemConfig.star) {
            return 1;
        } else if (leftItemConfig.star > rightItemConfig.star) {
            return -1;
        }

        if (leftItemConfig.level < rightItemConfig.level) {
            return 1;
        } else if (leftItemConfig.level > rightItemConfig.level) {
            return -1;
        }

        if (leftItemConfig.type < rightItemConfig.type) {
            return 1;
        } else if (leftItemConfig.type > rightItemConfig.type) {
            return -1;
        }
        if (leftItemConfig.property < rightItemConfig.property) {
            return 1;
        } else if (leftItemConfig.property > rightItemConfig.property) {
            return -1;
        }
        // The id tie-break is descending, the same as in the ascending item sort.
        if (leftItemConfig.id < rightItemConfig.id) {
            return 1;
        } else if (leftItemConfig.id > rightItemConfig.id) {
            return -1;
        }
        return 0;
    }

    //宝宝升序
    public static int SortUp(BaoBaoInfo leftBaobaoInfo, BaoBaoInfo rightBaobaoInfo) {

        if (leftBaobaoInfo == null && rightBaobaoInfo == null) {
            return 0;
        } else if (leftBaobaoInfo == null) {
            return 1;
        } else if (rightBaobaoInfo == null) {
            return -1;
        }
        // Only level is compared, so baobao with equal levels return 0 and their order is left to
        // the sort.
        if (leftBaobaoInfo.level < rightBaobaoInfo.level) {
            return -1;
        } else if (leftBaobaoInfo.level > rightBaobaoInfo.level) {
            return 1;
        }
        return 0;

    }
    //宝宝降序
    public static int SortDown(BaoBaoInfo leftBaobaoInfo, BaoBaoInfo rightBaobaoInfo) {

        if (leftBaobaoInfo == null && rightBaobaoInfo == null) {
            return 0;
        } else if (leftBaobaoInfo == null) {
            return 1;
        } else if (rightBaobaoInfo == null) {
            return -1;
        }

        // Higher level first; equal levels return 0.
        if (leftBaobaoInfo.level < rightBaobaoInfo.level) {
            return 1;
        } else if (leftBaobaoInfo.level > rightBaobaoInfo.level) {
            return -1;
        }

        return 0;
    }
}
