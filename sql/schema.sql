CREATE TABLE IF NOT EXISTS tblRecommendations
(
    nMktSegmentID INT NOT NULL,
    nToken INT NOT NULL,
    sNewsCategory VARCHAR(50) NOT NULL,
    sRecoTag VARCHAR(200) NOT NULL DEFAULT '',
    sRecoText VARCHAR(2000) NOT NULL,
    dRecoTime DATETIME NOT NULL
);

CREATE OR REPLACE PROCEDURE stp_GetRecommendationsForScrip(MktSegmentID INT, Token INT, Categories VARCHAR(2000), RecoTags VARCHAR(200))
    SELECT nMktSegmentID, nToken, sNewsCategory, sRecoTag, sRecoText, dRecoTime
    FROM tblRecommendations
    WHERE (MktSegmentID IS NULL OR nMktSegmentID = MktSegmentID)
        AND (Token IS NULL OR nToken = Token)
        AND (IFNULL(Categories, '') = '' OR FIND_IN_SET(sNewsCategory, Categories) > 0)
        AND (IFNULL(RecoTags, '') = '' OR LOCATE(RecoTags, sRecoTag) > 0)
    ORDER BY dRecoTime DESC;
