/*
 * Raised by CloudController.onCloudSplit: cloud a has split into split1 and split2.
 */
public delegate void onCloudSplitHandler(CloudController a, CloudController split1, CloudController split2);
