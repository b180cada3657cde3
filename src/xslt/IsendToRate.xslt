<?xml version="1.0" encoding="utf-8"?>
<!-- One RatePlan per merged Rate row; the bare elements go between the RatePlans tags. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" indent="yes"/>
  <xsl:template match="/">
    <xsl:for-each select="*/Rate">
      <RatePlan RatePlanCode="{preiscode}" RatePlanType="{typ}" RatePlanStatusType="{status}">
        <Rates>
          <Rate InvTypeCode="{typcode}" InvCode="{invcode}" Start="{von}" End="{bis}">
            <BaseByGuestAmts>
              <BaseByGuestAmt Type="{preisschicht}" NumberOfGuests="{gaeste}" AgeQualifyingCode="{alterscode}" AmountAfterTax="{preis}" DecimalPlaces="{dezimalstellen}" CurrencyCode="{waehrung}"/>
            </BaseByGuestAmts>
          </Rate>
        </Rates>
      </RatePlan>
    </xsl:for-each>
  </xsl:template>
</xsl:stylesheet>
